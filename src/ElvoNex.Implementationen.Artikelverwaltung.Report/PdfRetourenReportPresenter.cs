using System;
using System.ServiceModel;
using ElvoNex.GlobaleDefinitionen;
using ElvoNex.Resourcen;
using ElvoNex.Tools;
using GlobaleDefinitionen;
using GlobaleDefinitionen.Reports;

namespace ElvoNex.Implementationen.Artikelverwaltung.Report
{
    /// <summary>
    /// Erstellt den Report aus Retouren
    /// </summary>
    public class PdfRetourenReportPresenter : IPdfRetourenReportPresenter
    {
        private readonly IReportErzeugerService _RetourenReportErzeuger;
        private readonly IJsonSerialisierer _JsonSerialisierer;
        /// <summary>
        /// _PruefeParameter sets these fields and the later steps read them, so validation has to
        /// run first. One instance must not serve overlapping calls.
        /// </summary>
        private RetourenUebersicht _RetourenUebersicht;
        private ServerParameter _ServerParameter;

        /// <summary>
        /// Initialisiert eine neue Instanz der <see cref="PdfRetourenReportPresenter"/> Klasse.
        /// </summary>
        public PdfRetourenReportPresenter() : this(
                                    Fabriken.ReportsFabrik.Invoke().Erzeuge<IRetourenReportMitBelegtexteErzeugerService>(),
                                    new JsonSerialisierer())
        {
        }

        /// <summary>
        /// Initialisiert eine neue Instanz der <see cref="PdfRetourenReportPresenter"/> Klasse.
        /// </summary>
        /// <param name="retourenReportErzeuger"></param>
        /// <param name="jsonSerialisierer"></param>
        public PdfRetourenReportPresenter(IReportErzeugerService retourenReportErzeuger, IJsonSerialisierer jsonSerialisierer)
        {
            _RetourenReportErzeuger = retourenReportErzeuger;
            _JsonSerialisierer = jsonSerialisierer;
        }

        /// <summary>
        /// Hauptmethode
        ///    Hole <see cref="RetourenBelegparameter"/> ab. dabei werden alle Keys aller gefüllten (niucht nul)  Retouren beinhaltet  <br></br>
        ///    Belegparameter in <see cref="RetourenBelegparameter"/> umwnadeln <br></br>
        ///    Parameter Für den Report erstellen <br></br>
        ///    Als wichtigstes: Report erstellen in Bytearray <br></br>
        /// </summary>
        /// <param name="serverParameter"></param>
        /// <param name="retourenUebersicht"></param>
        /// <param name="mkto"></param>
        /// <returns>Die Parameter für den Mailversand inklusive des Pdf als Bytearray</returns>
        [OperationBehavior(Impersonation = ImpersonationOption.Allowed)]
        public Ergebnis<ReportParameterMailversand> ErstellePdfReportFuerRetourenInByteArray(ServerParameter serverParameter, RetourenUebersicht retourenUebersicht, Mkto mkto)
        {
            // Stays outside the try block because it fills the fields that
            // _HoleRetourenBelegparameter depends on.
            var fehlerObjekt = _PruefeParameter(serverParameter, retourenUebersicht);

            if (fehlerObjekt.HatFehler())
            {
                return Ergebnis<ReportParameterMailversand>.Fehlschlag(fehlerObjekt);
            }

            try
            {
                var ergebnisGetArticleSerialized = _HoleRetourenBelegparameter();

                // A null result, or a failure without its own error, falls back to the resource
                // message.
                if (ergebnisGetArticleSerialized == null || ergebnisGetArticleSerialized.Fehlerhaft())
                {
                    return Ergebnis<ReportParameterMailversand>.Fehlschlag(
                                        ergebnisGetArticleSerialized != null && ergebnisGetArticleSerialized.Fehler != null
                                            ? ergebnisGetArticleSerialized.Fehler
                                            : new FehlerObjekt(StaticsResourcen.Resourcen["KeineDruckparameterVorhanden"]));
                }

                // The whole RetourenBelegparameter object becomes one JSON string for the
                // generator.
                var serialisierteRetoure = _JsonSerialisierer.Serialisiere(ergebnisGetArticleSerialized.Inhalt);

                if (string.IsNullOrEmpty(serialisierteRetoure))
                {
                    return Ergebnis<ReportParameterMailversand>.Fehlschlag(new FehlerObjekt(StaticsResourcen.Resourcen["KeineDruckparameterVorhanden"]));
                }

                var ergebnis = _RetourenReportErzeuger.ErstelleDruckdatenFuerListAndLabelUndDruckeReportFuerMailversand(serverParameter, serialisierteRetoure, mkto);

                if (ergebnis == null || !ergebnis.Erfolgreich())
                {
                    return Ergebnis<ReportParameterMailversand>.Fehlschlag(
                                             ergebnis != null && ergebnis.Fehler != null
                                                 ? ergebnis.Fehler
                                                 : new FehlerObjekt(StaticsResourcen.Resourcen["DruckHatKeinErgebnisGeliefert"]));


                }
                return Ergebnis<ReportParameterMailversand>.Erfolg(ergebnis.Inhalt);

            }
            catch (Exception e)
            {
                // Only the exception message is returned.
                return Ergebnis<ReportParameterMailversand>.UnerwarteterFehler(e.Message);
            }
        }

        /// <summary>
        /// Holt die Druckparameter. Retourenart wird hierbei noch eins behandelt.1. Lieferantenretouren. 2. Lagerretouren
        /// </summary>
        /// <returns></returns>
        private Ergebnis<RetourenBelegparameter> _HoleRetourenBelegparameter()
        {
            RetourenBelegparameter retourenBelegparameter;
            // Both sides are cast to decimal, so only the numeric values are compared. Supplier
            // and stock returns are both printed here, and every other type fails.
            if ((decimal)_RetourenUebersicht.rvwp_retourenart == (decimal)RetourenArten.Lieferantenretoure)
            {
                retourenBelegparameter = _HoleParameter(_RetourenUebersicht, RetourenReportsart.Lieferantenretoure);
            }
            else if ((decimal)_RetourenUebersicht.rvwp_retourenart == (decimal)RetourenArten.Lagerretoure)
            {
                retourenBelegparameter = _HoleParameter(_RetourenUebersicht, RetourenReportsart.Lagerretoure);
            }
            else
            {
                return Ergebnis<RetourenBelegparameter>.Fehlschlag(new FehlerObjekt(StaticsResourcen.Resourcen["KeineDruckparameterVorhanden"]));
            }
            return Ergebnis<RetourenBelegparameter>.Erfolg(retourenBelegparameter);
        }

        /// <summary>
        /// Erstellt die Druckparameter
        /// </summary>
        /// <param name="reportart"></param>
        /// <param name="keyRetouren"></param>
        /// <param name="retourenDictonary">Dictonary mit Key und Retourennummer.Aktuell wird die Retourennummer gesetzt, da diese benötigt wird und mann ohne sich viele Gedanken machen zu müssen dieses hier nutzen kann</param>
        /// <returns></returns>
        private RetourenBelegparameter _ErstelleDruckParameter(RetourenReportsart reportart, int keyRetouren, System.Collections.Generic.Dictionary<int, string> retourenDictonary)
        {
            // _HoleParameter always passes a dictionary, so this branch is never reached from
            // within this class.
            if (retourenDictonary == null)
            {
                return null;
            }
            // Always a single return: the key list and the dictionary both hold just the one key.
            // Normal print, no preview.
            return new RetourenBelegparameter
                       {
                           Reportsart = reportart,
                           Druckart = RetourenDruckart.NormalerDruck,
                           Vorschau = false,
                           Retouren = new System.Collections.Generic.List<int> { keyRetouren },
                           RetourenDictonary = retourenDictonary
                       };
        }

        /// <summary>
        /// Stellt die informationen zur Verfütung
        /// </summary>
        /// <param name="retoure"></param>
        /// <param name="retourenReportsart"></param>
        /// <returns></returns>
        private RetourenBelegparameter _HoleParameter(RetourenUebersicht retoure, RetourenReportsart retourenReportsart)
        {
            // One entry that maps the return key to its return number.
            var retourenDictonary = new System.Collections.Generic.Dictionary<int, string> { { retoure.rvwp_key_rvwp, retoure.rvwp_retourennummer } };

            return _ErstelleDruckParameter(retourenReportsart, retoure.rvwp_key_rvwp, retourenDictonary);
        }

        /// <summary>
        /// Prüft die Parameter und bestückt das FehlerObjekt sobald eine Fehler aufgetreten ist
        /// </summary>
        /// <param name="serverParameter"></param>
        /// <param name="retourenUebersicht"></param>
        /// <returns></returns>
        private FehlerObjekt _PruefeParameter(ServerParameter serverParameter, RetourenUebersicht retourenUebersicht)
        {
            if (serverParameter == null)
            {
                return new FehlerObjekt(StaticsResourcen.Resourcen["ServerParameterNichtGesetzt"]);
            }

            if (retourenUebersicht == null)
            {
                return new FehlerObjekt(StaticsResourcen.Resourcen["KeinePositionenAusgewaehlt"]);
            }

            // The fields are assigned only after both checks pass, so a failed call leaves the
            // previous call's values in place.
            _ServerParameter = serverParameter;
            _RetourenUebersicht = retourenUebersicht;

            return new FehlerObjekt();
        }
    }
}
