/*
 * Produces the customer letter for a return as a PDF for mailing. The public method first runs
 * _PruefeParameterKundenanschreiben, then builds a fixed set of print parameters for the return
 * key. It serializes them to one JSON string and hands that to an injected report generator, whose
 * result is passed through. Errors, including exceptions, come back as a failed Ergebnis.
 */
using System;
using System.ServiceModel;
using GlobaleDefinitionen;
using GlobaleDefinitionen.Fabriken;
using GlobaleDefinitionen.Reports;
using ElvoNex.GlobaleDefinitionen;
using ElvoNex.Resourcen;
using ElvoNex.Tools;

namespace ElvoNex.Implementationen.Artikelverwaltung.Report
{
    public class PdfRetourenKundenanschreibenReportPresenter : IPdfRetourenKundenanschreibenReportPresenter
    {
        private readonly IReportErzeugerService _RetourenReportErzeuger;
        private readonly IJsonSerialisierer _JsonSerialisierer;

        /// <summary>
        /// The default wiring takes the Belegtexte-capable returns report service from the
        /// ReportsFabrik.
        /// </summary>
        public PdfRetourenKundenanschreibenReportPresenter() : this(ReportsFabrik.Invoke().Erzeuge<IRetourenReportMitBelegtexteErzeugerService>(), new JsonSerialisierer())
        {
        }

        public PdfRetourenKundenanschreibenReportPresenter(IReportErzeugerService retourenReportErzeuger, IJsonSerialisierer jsonSerialisierer)
        {
            _RetourenReportErzeuger = retourenReportErzeuger;
            _JsonSerialisierer = jsonSerialisierer;
        }

        [OperationBehavior(Impersonation = ImpersonationOption.Allowed)]
        public Ergebnis<ReportParameterMailversand> ErstellePdfReportFuerRetourenKundenanschreibenInByteArray(ServerParameter serverParameter, RetourenUebersicht retourenUebersicht, Mkto mkto)
        {
            var fehler = _PruefeParameterKundenanschreiben(serverParameter, retourenUebersicht);
            // Validation runs outside the try block; it only reads properties and returns its
            // verdict as an error object.
            if (fehler.HatFehler())
            {
                return Ergebnis<ReportParameterMailversand>.Fehlschlag(fehler);
            }

            try
            {
                var druckParameter = _ErstelleDruckParameterFuerKundenanschreiben(retourenUebersicht.rvwp_key_rvwp);
                if (druckParameter == null)
                {
                    return Ergebnis<ReportParameterMailversand>.Fehlschlag(new FehlerObjekt(StaticsResourcen.Resourcen["KeineDruckparameterVorhanden"]));
                }

                // The whole parameter object becomes a single JSON string, and an empty result is
                // treated like missing parameters.
                var belegparameter = _JsonSerialisierer.Serialisiere(druckParameter);
                if (string.IsNullOrEmpty(belegparameter))
                {
                    return Ergebnis<ReportParameterMailversand>.Fehlschlag(new FehlerObjekt(StaticsResourcen.Resourcen["KeineDruckparameterVorhanden"]));
                }

                var reportErgebnis = _RetourenReportErzeuger.ErstelleDruckdatenFuerListAndLabelUndDruckeReportFuerMailversand(serverParameter, belegparameter, mkto);
                if (reportErgebnis == null || !reportErgebnis.Erfolgreich())
                {
                    // The generator's own error is passed on when it has one; otherwise the
                    // DruckHatKeinErgebnisGeliefert message is used.
                    return Ergebnis<ReportParameterMailversand>.Fehlschlag(reportErgebnis != null && reportErgebnis.Fehler != null ? reportErgebnis.Fehler : new FehlerObjekt(StaticsResourcen.Resourcen["DruckHatKeinErgebnisGeliefert"]));
                }

                return Ergebnis<ReportParameterMailversand>.Erfolg(reportErgebnis.Inhalt);
            }
            catch (Exception ex)
            {
                // Exceptions become an UnerwarteterFehler that carries only the message text.
                return Ergebnis<ReportParameterMailversand>.UnerwarteterFehler(ex.Message);
            }
        }

        /// <summary>
        /// The checks run in order and the first match wins: missing server parameters, a missing
        /// return, return kind 1 with its own message, then any kind other than 0. Only kind 0 gets
        /// through, and it returns the FehlerObjekt created first; for example, kind 2 yields
        /// KeineDruckparameterVorhanden.
        /// </summary>
        private FehlerObjekt _PruefeParameterKundenanschreiben(ServerParameter serverParameter, RetourenUebersicht retourenUebersicht)
        {
            var returnFehler = new FehlerObjekt();
            if (serverParameter == null)
            {
                returnFehler = new FehlerObjekt(StaticsResourcen.Resourcen["ServerParameterNichtGesetzt"]);
            }
            else if (retourenUebersicht == null)
            {
                returnFehler = new FehlerObjekt(StaticsResourcen.Resourcen["KeinePositionenAusgewaehlt"]);
            }
            else if (retourenUebersicht.rvwp_retourenart == 1)
            {
                returnFehler = new FehlerObjekt(StaticsResourcen.Resourcen["FuerLagerRetourenKannKeineKundenanschreibenVersendetWerden"]);
            }
            else if (retourenUebersicht.rvwp_retourenart != 0)
            {
                returnFehler = new FehlerObjekt(StaticsResourcen.Resourcen["KeineDruckparameterVorhanden"]);
            }

            return returnFehler;
        }

        /// <summary>
        /// Always requests a final print (Vorschau false) of the with-logo letter for the given
        /// return key, using the home currency from Anwendung.Hauswaehrung.
        /// </summary>
        private RetourenKundenanschreibenBelegparameter _ErstelleDruckParameterFuerKundenanschreiben(int retourkey)
        {
            var druckParameter = new RetourenKundenanschreibenBelegparameter
            {
                Vorschau = false,
                Druckart = RetourenDruckart.KundenanschreibenWithLogo,
                KeyRvwp = retourkey,
                Hauswaehrung = Anwendung.Hauswaehrung
            };

            return druckParameter;
        }
    }
}
