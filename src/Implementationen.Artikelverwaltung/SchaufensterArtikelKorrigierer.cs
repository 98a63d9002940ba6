namespace Implementationen.Artikelverwaltung
{
    using System;
    using System.Collections.ObjectModel;
    using ElvoNex.GlobaleDefinitionen.Artikelverwaltung;
    using GlobaleDefinitionen;
    using GlobaleDefinitionen.Extensions;

    /// <summary>
    /// Erledigt die Korrekturarbeit bei SchaufensterArtikelExport.
    /// </summary>
    public class SchaufensterArtikelKorrigierer : ISchaufensterArtikelKorrigierer
    {
        /// <summary>
        /// The parameter and the list are stored per call, so one instance must not serve
        /// concurrent calls.
        /// </summary>
        private readonly IOptiService _OptiService;
        private ServerParameter _ServerParameter;
        private ObservableCollection<SchaufensterArtikelExport> _SchaufensterArtikelListe;

        /// <summary>
        /// Initialisiert eine neue Instanz der <see cref="SchaufensterArtikelKorrigierer"/>-Klasse.
        /// </summary>
        public SchaufensterArtikelKorrigierer()
            : this(new OptiImplementation())
        {
        }

        /// <summary>
        /// Initialisiert eine neue Instanz der <see cref="SchaufensterArtikelKorrigierer"/>-Klasse.
        /// </summary>
        /// <param name="optiService">Die Instanz der Optikalsse.</param>
        public SchaufensterArtikelKorrigierer(IOptiService optiService)
        {
            _OptiService = optiService;
        }

        /// <summary>
        /// Setzt die umbenannten Eigenschaften zurück.
        /// </summary>
        /// <param name="serverParameter">Die Instanz des Serverparameters.</param>
        /// <param name="schaufensterArtikelListe">Die zu bearbeitende Liste mit den SchaufensterArtikelExport-Daten.</param>
        /// <returns>Gibt die modifizierte Liste zurück.</returns>
        public ObservableCollection<SchaufensterArtikelExport> SetzeUmbenannteEigenschaftenZurueck(ServerParameter serverParameter, ObservableCollection<SchaufensterArtikelExport> schaufensterArtikelListe)
        {
            // A null list is replaced by a new empty collection, so the method never returns null.
            _PruefeUndSpeichereParameter(serverParameter, schaufensterArtikelListe);
            // The articles are changed in place. The returned collection is the same instance the
            // caller passed in.
            _SetzeDieUmbenanntenEigenschaftenZurueck();
            return _SchaufensterArtikelListe;
        }

        /// <summary>
        /// Setzt die umbenannten Eigenschaften zurück.
        /// </summary>
        private void _SetzeDieUmbenanntenEigenschaftenZurueck()
        {
            // Each property is checked on its own against its own option, so any subset of the
            // four can be cleared.
            _SetzeWeiteZurueck();
            _SetzeAbsatzZurueck();
            _SetzeFormZurueck();
            _SetzeSohleZurueck();
        }

        /// <summary>
        /// Setzt die Eigenschaft SchaufensterArtikelExport.Weite zurück.
        /// </summary>
        private void _SetzeWeiteZurueck()
        {
            var eigenschaft = Optionen.SchaufensterDefinitionWeite;
            if (_MussDieEigenschaftZurueckGesetzteWerden(eigenschaft))
            {
                // Any non-empty option value clears this field on every article in the list, not
                // just on some.
                _SchaufensterArtikelListe.Each(x => x.Weite = string.Empty);
            }
        }

        /// <summary>
        /// Setzt die Eigenschaft SchaufensterArtikelExport.Absatz zurück.
        /// </summary>
        private void _SetzeAbsatzZurueck()
        {
            var eigenschaft = Optionen.SchaufensterDefinitionAbsatz;
            if (_MussDieEigenschaftZurueckGesetzteWerden(eigenschaft))
            {
                _SchaufensterArtikelListe.Each(x => x.Absatz = string.Empty);
            }
        }

        /// <summary>
        /// Setzt die Eigenschaft SchaufensterArtikelExport.Form zurück.
        /// </summary>
        private void _SetzeFormZurueck()
        {
            var eigenschaft = Optionen.SchaufensterDefinitionZehenform;
            if (_MussDieEigenschaftZurueckGesetzteWerden(eigenschaft))
            {
                _SchaufensterArtikelListe.Each(x => x.Form = string.Empty);
            }
        }

        /// <summary>
        /// Setzt die Eigenschaft SchaufensterArtikelExport.Sohle zurück.
        /// </summary>
        private void _SetzeSohleZurueck()
        {
            var eigenschaft = Optionen.SchaufensterDefinitionSohle;
            if (_MussDieEigenschaftZurueckGesetzteWerden(eigenschaft))
            {
                _SchaufensterArtikelListe.Each(x => x.Sohle = string.Empty);
            }
        }

        /// <summary>
        /// Gibt an, ob die eigenschaft zurückgesetzt werden muss.
        /// </summary>
        /// <param name="eigenschaft">Die Eigenschaft, die geprüft werden soll.</param>
        /// <returns>Gibt "True' zurück, wenn die Eigenschaft zurückgesetzt werden muss, ansonsten "False".</returns>
        private bool _MussDieEigenschaftZurueckGesetzteWerden(Optionen eigenschaft)
        {
            // The enum value is used directly as the option number. A missing option yields the
            // empty default, which means the property is kept.
            var umbenennung = _OptiService.HoleStringWertMitDefault(_ServerParameter, (int)eigenschaft, string.Empty);
            return !string.IsNullOrEmpty(umbenennung);
        }

        /// <summary>
        /// Prüft die übergebenen Parameter und speichert sie bei erfolgreicher Prüfung.
        /// </summary>
        /// <param name="serverParameter">Die Instanz des Serverparameters.</param>
        /// <param name="schaufensterArtikelListe">Die zu bearbeitende Liste mit den SchaufensterArtikelExport-Daten.</param>
        private void _PruefeUndSpeichereParameter(ServerParameter serverParameter, ObservableCollection<SchaufensterArtikelExport> schaufensterArtikelListe)
        {
            if (serverParameter == null)
            {
                throw new ArgumentNullException(nameof(serverParameter));
            }

            // A null list is not an error here, unlike a null server parameter.
            if (schaufensterArtikelListe == null)
            {
                schaufensterArtikelListe = new ObservableCollection<SchaufensterArtikelExport>();
            }

            _ServerParameter = serverParameter;
            _SchaufensterArtikelListe = schaufensterArtikelListe;
        }
    }
}
