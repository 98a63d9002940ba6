/*
 * Creates the customer letter PDF for a return and sends it as an HTML email attachment to a given
 * address. The public method validates the input, and that check also stores the server parameters
 * in _ServerParameter. Only returns of kind 0 go on, first to a supplier-status check, then to the
 * PDF presenter, then to the mail sender for the Mkto account. Each step reports through a
 * FehlerObjekt, and the public method turns it into an Ergebnis<string> with a confirmation text.
 */
using System;
using System.Collections.Generic;
using System.ServiceModel;
using GlobaleDefinitionen;
using ElvoNex.Resourcen;

namespace ElvoNex.Implementationen.Artikelverwaltung.Report
{
    public class RetourenKundenanschreibenReportEmailVersender : IRetourenKundenanschreibenReportEmailVersender
    {
        /// <summary>
        /// Set by _PruefeParameterKundenanschreiben and read later by the PDF and mail steps, so
        /// that check has to run first in every call.
        /// </summary>
        private ServerParameter _ServerParameter;
        private readonly IPdfRetourenKundenanschreibenReportPresenter _PdfRetourenKundenanschreibenReportPresenter;
        private readonly IMailAusMktoSender _MailSenderServicer;
        /// <summary>
        /// Reset at the start of each call and then overwritten with the outcome of the send chain.
        /// </summary>
        private FehlerObjekt _FehlerObjekt;

        public RetourenKundenanschreibenReportEmailVersender() : this(new Implementationen.Edifact.MailAusMktoSender(), new PdfRetourenKundenanschreibenReportPresenter())
        {
        }

        public RetourenKundenanschreibenReportEmailVersender(IMailAusMktoSender mailAusMktoSender, IPdfRetourenKundenanschreibenReportPresenter pdfRetourenKundenanschreibenReportPresenter)
        {
            _MailSenderServicer = mailAusMktoSender;
            _PdfRetourenKundenanschreibenReportPresenter = pdfRetourenKundenanschreibenReportPresenter;
        }

        [OperationBehavior(Impersonation = ImpersonationOption.Allowed)]
        public Ergebnis<string> ErmittleRetourenKundenanschreibenUndSendePerMailAnKunde(ServerParameter serverParameter, RetourenUebersicht retourenUebersicht, Mkto mkto,  string kundenEmailadresse)
        {
            Ergebnis<string> ergebnis = _PruefeParameterKundenanschreiben(serverParameter, retourenUebersicht);
            if (ergebnis.Fehlerhaft())
            {
                return ergebnis;
            }

            _FehlerObjekt = new FehlerObjekt();

            try
            {
                // Kind 1 is refused with the Lager-Retouren message, and any kind other than 0 is
                // refused with KeineDatenZumDruckenGefunden, before any PDF is built.
                if (retourenUebersicht.rvwp_retourenart == 1)
                {
                    return Ergebnis<string>.Fehlschlag(new FehlerObjekt(StaticsResourcen.Resourcen["FuerLagerRetourenKannKeineKundenanschreibenVersendetWerden"]));
                }
                if (retourenUebersicht.rvwp_retourenart == 0)
                {
                    _FehlerObjekt = _PruefeStatusLieferantErzeugeRetourenReportKundenanschreibenUndVersendeEmail(retourenUebersicht, mkto, kundenEmailadresse);
                }
                else
                {
                    return Ergebnis<string>.Fehlschlag(new FehlerObjekt(StaticsResourcen.Resourcen["KeineDatenZumDruckenGefunden"]));
                }

                // On success the message is formatted with the return number; for example,
                // rvwp_retourennummer 4711 fills the placeholder of DerBelegWurdeAnKundeVersendet.
                return _FehlerObjekt.HatFehler() ? Ergebnis<string>.Fehlschlag(_FehlerObjekt) : Ergebnis<string>.Erfolg(string.Format(StaticsResourcen.Resourcen["DerBelegWurdeAnKundeVersendet"], retourenUebersicht.rvwp_retourennummer));
            }
            catch (Exception ex)
            {
                // Unlike the presenters, an exception here is reported as an ordinary Fehlschlag
                // with the exception message.
                return Ergebnis<string>.Fehlschlag(new FehlerObjekt(ex.Message));
            }
        }

        private FehlerObjekt _PruefeStatusLieferantErzeugeRetourenReportKundenanschreibenUndVersendeEmail(RetourenUebersicht retoure, Mkto mkto, string empfaengerEmailadresse)
        {
            // Status values below 3 are refused with the not-published message, formatted with
            // agru_anr. A status equal to StatusLieferantEnum.Erledigt is refused next, formatted
            // with the return number. Only other statuses lead to a PDF and a mail.
            if (retoure.rvwp_status_lieferant < 3)
            {
                return new FehlerObjekt(string.Format(StaticsResourcen.Resourcen["DerBelegKannNichtVersendetWerdenNichtVeroeffentlicht"], retoure.agru_anr));
            }
            if (retoure.rvwp_status_lieferant == (byte)StatusLieferantEnum.Erledigt)
            {
                return new FehlerObjekt(string.Format(StaticsResourcen.Resourcen["DerBelegKannNichtVersendetWerdenErledigt"], retoure.rvwp_retourennummer));
            }

            return _ErzeugeRetourenReportKundenanschreibenUndVersendeEmail(retoure, mkto, empfaengerEmailadresse);
        }

        private FehlerObjekt _ErzeugeRetourenReportKundenanschreibenUndVersendeEmail(RetourenUebersicht retoure, Mkto mkto, string empfaengerEmailadresse)
        {
            // Uses the stored _ServerParameter instead of an argument, so this step depends on the
            // earlier validation.
            var reportParameterPdfErzeugung = _PdfRetourenKundenanschreibenReportPresenter.ErstellePdfReportFuerRetourenKundenanschreibenInByteArray(_ServerParameter, retoure, mkto);
            if (reportParameterPdfErzeugung == null || !reportParameterPdfErzeugung.Erfolgreich())
            {
                // A missing result, or one without its own error, becomes
                // KeineDatenZumDruckenGefunden.
                return reportParameterPdfErzeugung == null || reportParameterPdfErzeugung.Fehler == null ? new FehlerObjekt(StaticsResourcen.Resourcen["KeineDatenZumDruckenGefunden"]) : reportParameterPdfErzeugung.Fehler;
            }

            return _VersendeEmail(retoure, mkto, empfaengerEmailadresse, reportParameterPdfErzeugung.Inhalt);
        }

        private Ergebnis<string> _PruefeParameterKundenanschreiben(ServerParameter serverParameter, RetourenUebersicht retourenUebersichtListe)
        {
            if (serverParameter == null)
            {
                return Ergebnis<string>.Fehlschlag(new FehlerObjekt(StaticsResourcen.Resourcen["ServerParameterNichtGesetzt"]));
            }

            _ServerParameter = serverParameter;

            // A null return yields KeinePositionenAusgewaehlt; otherwise the result is a success
            // with an empty string, which the caller only tests for failure.
            return retourenUebersichtListe == null ? Ergebnis<string>.Fehlschlag(new FehlerObjekt(StaticsResourcen.Resourcen["KeinePositionenAusgewaehlt"])) : Ergebnis<string>.Erfolg(string.Empty);
        }

        private FehlerObjekt _VersendeEmail(RetourenUebersicht retoure, Mkto mkto, string empfaengerEmailadresse, ReportParameterMailversand reportParameter)
        {
            var dateiname = _HoleRetourDateiname(retoure);
            var mailSendenParameter = _HoleMailSendenParameter(dateiname, empfaengerEmailadresse, reportParameter);
            if (mailSendenParameter == null)
            {
                return new FehlerObjekt(StaticsResourcen.Resourcen["EsKoenntenKeineEmailParameterErzeugtWerden"]);
            }

            // Sends a one-element list through the account identified by mkto.mkto_key_mkto; a
            // null result becomes FehlerBeimVersendenDerEMail.
            var versendeEmailErgebnis = _MailSenderServicer.SendeMail(_ServerParameter, mkto.mkto_key_mkto, new List<MailSendenParameter> { mailSendenParameter });
            if (versendeEmailErgebnis == null || versendeEmailErgebnis.Fehlerhaft())
            {
                return versendeEmailErgebnis != null ? versendeEmailErgebnis.Fehler : new FehlerObjekt(StaticsResourcen.Resourcen["FehlerBeimVersendenDerEMail"]);
            }

            // On success a newly created FehlerObjekt is returned, which the public method checks
            // with HatFehler.
            return new FehlerObjekt();
        }

        private string _HoleRetourDateiname(RetourenUebersicht retoure)
        {
            // For example, return number 4711 gives "Retourennummer_4711.pdf" as the attachment
            // name.
            return string.Format("Retourennummer_{0}.pdf", retoure.rvwp_retourennummer);
        }

        private MailSendenParameter _HoleMailSendenParameter(string dateiname, string empfaenger, ReportParameterMailversand reportParameterMailversand)
        {
            // The subject comes from Betreff. The HTML body is Kopfzeile, two line breaks,
            // Fusszeile and a final break, for example "Hallo<br><br>Gruss<br>".
            var mail = new MailSendenParameter
            {
                Titel = reportParameterMailversand.Betreff,
                Text = string.Format("{0}<br><br>{1}<br>", reportParameterMailversand.Kopfzeile, reportParameterMailversand.Fusszeile),
                IstHtml = true
            };

            // The recipient is added with an empty display name, and the PDF bytes from
            // RetourenReportPdf are attached under the computed file name.
            mail.FuegeEmpfaengerHinzu(empfaenger, string.Empty);
            mail.FuegeByteAnhangHinzu(dateiname, reportParameterMailversand.RetourenReportPdf);

            return mail;
        }
    }
}
