/*
 * Loads and saves lists of price-change matrices as JSON in a macro entry, with the matrix type
 * appended to the form name and to the designation, so each ReduzierungsMatrixTyp has its own
 * entry. LadeListe reads and deserializes that entry. When the entry is blank, or deserializes to
 * null, it returns a one-row default list built for the type. SpeicherListe serializes the list
 * and writes it back under the same key. Both methods log any exception together with the caller's
 * UserId.
 */
using System.Collections.ObjectModel;
using System.ServiceModel;
using System.ServiceModel.Activation;
using ElvoNex;
using ElvoNex.Resourcen;
using ElvoNex.Tools;
using GlobaleDefinitionen;
using System;

namespace Implementationen
{
    /// <summary>
    /// Implementierung der IMpaReduzierungsMatrixService Schnittstelle
    /// </summary>
    [ServiceBehavior(IncludeExceptionDetailInFaults
        = true)]
    [AspNetCompatibilityRequirements(RequirementsMode =
        AspNetCompatibilityRequirementsMode.Allowed)]
    public class MpaReduzierungsMatrixImplementation : IMpaReduzierungsMatrixImplementation
    {
        /// <summary>
        /// These constants combine with the type name to form the key, for example typ Standard
        /// gives the form "ReduzierungsMatrixStandard" and the designation "ListeStandard".
        /// </summary>
        private const string _Formular = "ReduzierungsMatrix";
        private const string _Bezeichnung = "Liste";

        private readonly IMakroService _MakroService;
        private readonly IJsonSerialisierer _JsonSerialisierer;

        /// <summary>
        /// Standard Konstruktor die anderen Konstruktoren werden hiervon aufgerufen.
        /// </summary>
        public MpaReduzierungsMatrixImplementation()
            : this(new JsonSerialisierer(), new MakroImplementation())
        {
        }

        /// <summary>
        /// Konstruktor um die IJsonSerialisierer Abhängigkeit zu injecten.
        /// </summary>
        /// <param name="jsonSerialisierer"></param>
        public MpaReduzierungsMatrixImplementation(
            IJsonSerialisierer jsonSerialisierer,
            IMakroService makroService)
        {
            _JsonSerialisierer = jsonSerialisierer;
            _MakroService = makroService;
        }

        /// <summary>
        /// Lädt die PreisAenderungsMatrix aus der Datenbank.
        /// </summary>
        /// <param name="serverParameter">UserId für die Log-Datei.</param>
        /// <returns></returns>
        [OperationBehavior(Impersonation =
            ImpersonationOption.Allowed)]
        public ObservableCollection<PreisAenderungsMatrix> LadeListe(
            ServerParameter serverParameter, ReduzierungsMatrixTyp typ)
        {
            // The key scheme matches the one in SpeicherListe, so a saved list is found again by
            // the same type. This read sits outside the try, so its exceptions reach the caller.
            var jsonWert =
                _MakroService.LadeMakroEintrag(serverParameter, _Formular + typ.ToString(), _Bezeichnung + typ.ToString());

            // A missing or whitespace-only entry is treated as never saved and gets the default
            // list.
            if (string.IsNullOrWhiteSpace(jsonWert))
            {
                return _ErstelleLeereListe(typ);
            }

            try
            {
                var werte = _JsonSerialisierer.DeSerialisiere<ObservableCollection<PreisAenderungsMatrix>>(jsonWert);

                return werte ?? _ErstelleLeereListe(typ);
            }
            catch (Exception exUp)
            {
                // After logging, execution falls through to return null rather than to the default
                // list, so callers must handle null. Logging reads serverParameter.UserId.
                LogSchreiber.SchreibeException(
                    exUp, serverParameter.UserId,
                    "MpaReduzierungsMatrixImplementation.LadeListe Typ:" + typ.ToString());
            }

            return null;
        }

        /// <summary>
        /// Speichert die PreisAenderungsMatrix in der Datenbank.
        /// </summary>
        /// <param name="parameter">UserId für die Log-Datei.</param>
        /// <param name="liste">Zu Speichernde Werte.</param>
        /// <returns></returns>
        [OperationBehavior(Impersonation =
            ImpersonationOption.Allowed)]
        public FehlerObjekt SpeicherListe(
            ServerParameter parameter, ObservableCollection<PreisAenderungsMatrix> liste, ReduzierungsMatrixTyp typ)
        {
            // Stays empty on success. Any exception from serializing or writing is logged and
            // turned into a single fixed error message.
            var fehlerliste = new FehlerObjekt();

            try
            {
                var jsonWert = _JsonSerialisierer.Serialisiere(liste);

                _MakroService.AktualisiereMakroEintrag(
                    parameter, _Formular + typ.ToString(), _Bezeichnung + typ.ToString(), jsonWert);
            }
            catch (Exception exUp)
            {
                LogSchreiber.SchreibeException(exUp, parameter.UserId, "MpaReduzierungsMatrixImplementation.SpeicherMatrixListe Typ:" + typ.ToString());
                fehlerliste.Fehlermeldungen.Add(new Fehler
                {
                    Fehlermeldung = "Matrix-Liste konnte nicht gespeichert werden."
                });
            }

            return fehlerliste;
        }

        /// <summary>
        /// Each type gets one default row with Reduzierung 0: MarktplatzEk covers 0 to 100,
        /// Standard covers -9999.99 to 9999.99, and every other type covers 0 to 999999999.99.
        /// </summary>
        private ObservableCollection<PreisAenderungsMatrix> _ErstelleLeereListe(ReduzierungsMatrixTyp typ)
        {
            if (typ == ReduzierungsMatrixTyp.MarktplatzEk)
            {
                return new ObservableCollection<PreisAenderungsMatrix>(
                new[]
                {
                    new PreisAenderungsMatrix
                    {
                        Von = 0,
                        Bis = 100,
                        Reduzierung = 0
                    }
                });
            }
            else if (typ == ReduzierungsMatrixTyp.Standard)
            {
                return new ObservableCollection<PreisAenderungsMatrix>(
                new[]
                {
                    new PreisAenderungsMatrix
                    {
                        Von = -9999.99M,
                        Bis = 9999.99M,
                        Reduzierung = 0
                    }
                });
            }

            return new ObservableCollection<PreisAenderungsMatrix>(
                new[]
                {
                    new PreisAenderungsMatrix
                    {
                        Von = 0,
                        Bis = 999999999.99M,
                        Reduzierung = 0
                    }
                });
        }
    }
}
