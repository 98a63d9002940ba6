/*
 * Fills an article's key figures (Kennzahlen) by grouping the visible key-figure columns onto
 * value calculators from a factory. TrageWerteEin checks and stores the arguments in fields, asks
 * the Aein service which of the factory's key-figure columns are visible, and then builds the list
 * of calculators. ErmittleFuer builds a minimal article from its two keys and runs the same path.
 * The fields hold the arguments of the last call, so one instance holds one call's data at a time.
 */
using System.Collections.Generic;
using System.Linq;
using System.ServiceModel;
using System.ServiceModel.Activation;
using ElvoNex.Implementationen.Artikelverwaltung;
using GlobaleDefinitionen;
using GlobaleDefinitionen.Einstellungenverwaltung;

namespace ElvoNex.Implementationen.Artikelverwaltung
{
    [AspNetCompatibilityRequirements(RequirementsMode = AspNetCompatibilityRequirementsMode.Allowed)]
    public class ArtikelKennzahlenErmittler : IArtikelKennzahlenErmittler
    {
        private readonly IKennzahlenFabrik _BerechnerFabrik;
        private readonly IAeinService _AeinService;

        private ServerParameter _ServerParameter;
        private Artikeldaten _Artikel;

        /// <summary>
        /// The parameterless constructor uses the concrete factory and Aein implementation; the
        /// second constructor takes both as dependencies.
        /// </summary>
        public ArtikelKennzahlenErmittler()
            : this(new KennzahlenBerechnerFabrik(), new global::Implementationen.AeinImplementation())
        {

        }

        public ArtikelKennzahlenErmittler(IKennzahlenFabrik berechnerFabrik, IAeinService aeinService)
        {
            _BerechnerFabrik = berechnerFabrik;
            _AeinService = aeinService;
        }

        [OperationBehavior(Impersonation = ImpersonationOption.Allowed)]
        public void TrageWerteEin(ServerParameter serverParameter, Artikeldaten artikel)
        {
            _PruefeParameter(serverParameter, artikel);

            // The factory's full key-figure list is narrowed by the Aein service to the columns
            // that are visible for these server parameters.
            IEnumerable<string> spaltenFuerKennzahlenBerechnung = _ErstelleListeDerZuBrechnendenWerte();
            var listeMitWerteBerechnern = new List<IWerteBerechner>();

            foreach (string spalte in spaltenFuerKennzahlenBerechnung)
            {
                // Each column is offered to the calculators built so far; Any stops at the first
                // one that accepts it. Only when none accepts does the factory create a new
                // calculator for that column, so related columns share one calculator.
                if (!listeMitWerteBerechnern.Any(x => x != null && x.FuegeKennzahlenBerechnerDenWerteBerechnerHinzu(spalte)))
                {
                    listeMitWerteBerechnern.Add(_BerechnerFabrik.Erzeuge<IWerteBerechner>(spalte));
                }
            }

            // Each calculator writes its values into the stored article only after all columns
            // have been assigned.
            listeMitWerteBerechnern.ForEach(x => x.SetzeWerteIn(serverParameter, _Artikel));
        }

        [OperationBehavior(Impersonation = ImpersonationOption.Allowed)]
        public ArtikeldatenKennzahlen ErmittleFuer(ServerParameter serverParameter, int keyAgru, byte keyAaus)
        {
            // Only the keys are set, plus empty key-figure and minimum-order objects, which the
            // calculators then fill.
            var artikel = new Artikeldaten()
            {
                Grunddaten = new Agru() { agru_key_agru = keyAgru },
                Ausfuehrung = new Aaus() { aaus_key_agru = keyAgru, aaus_key_aaus = keyAaus },
                Kennzahlen = new ArtikeldatenKennzahlen(),
                ArtikelMindestBestellMenge = new Ambm()
            };

            TrageWerteEin(serverParameter, artikel);

            return artikel.Kennzahlen;
        }

        private void _PruefeParameter(ServerParameter serverParameter, Artikeldaten artikel)
        {
            if (serverParameter == null)
            {
                throw new System.ArgumentNullException("serverParameter");
            }

            if (artikel == null)
            {
                throw new System.ArgumentNullException("artikel");
            }

            // The arguments are stored only after both checks pass, so a failed check leaves the
            // earlier values in place.
            _ServerParameter = serverParameter;
            _Artikel = artikel;
        }

        private IEnumerable<string> _ErstelleListeDerZuBrechnendenWerte()
        {
            return _AeinService.ErmittleSichtbareKennzahlenFelder(_ServerParameter, _BerechnerFabrik.ErmittleKennzahlenListe());
        }
    }
}
