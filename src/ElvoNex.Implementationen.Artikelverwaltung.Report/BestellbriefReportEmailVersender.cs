/*
 * Builds an order-letter PDF for each supplier order and mails the PDFs to the supplier's stored
 * email address, returning one text of sent orders plus any collected errors. The public entry
 * method first validates its input, and that step also stores the server parameters that every
 * later helper reads from a field. It then groups the orders by supplier key and fetches the
 * matching suppliers in a single service call. For each supplier group it generates the reports
 * and sends all of that group's mails in one SendeMail call. A failing group adds its errors and
 * the loop moves on to the next supplier.
 */
using ElvoNex.Implementationen.Edifact;
using ElvoNex.Resourcen;
using GlobaleDefinitionen;
using Implementationen;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.ServiceModel;

namespace ElvoNex.Implementationen.Artikelverwaltung.Report
{
    public class BestellbriefReportEmailVersender : IBestellbriefReportEmailVersender
    {
        /// <summary>
        /// Set only by _PruefeParameterBestellBrief after validation passes, and read by every
        /// report, supplier and mail call, so validation must run before any helper.
        /// </summary>
        private ServerParameter _ServerParameter;

        private readonly IPdfBestellbriefReportPresenter _PdfBestellbriefReportPresenter;

        private readonly IMailAusMktoSender _MailSenderServicer;
        private readonly ILiefService _LiefService;

        private FehlerObjekt _FehlerObjekt;
        /// <summary>
        /// Per-call accumulators that the entry method recreates on each call, so results from a
        /// previous call on the same instance are not carried over.
        /// </summary>
        private List<string> _ListeVersendet;

        /// <summary>
        /// Wires the concrete mail, supplier and PDF services; the second constructor accepts
        /// substitutes for them.
        /// </summary>
        public BestellbriefReportEmailVersender()
            : this(new MailAusMktoSender(), new LiefImplementation(), new PdfBestellbriefReportPresenter())
        {
        }

        public BestellbriefReportEmailVersender(
            IMailAusMktoSender mailAusMktoSender,
            ILiefService liefService,
            IPdfBestellbriefReportPresenter pdfBestellbriefReportPresenter)
        {
            _MailSenderServicer = mailAusMktoSender;
            _LiefService = liefService;
            _PdfBestellbriefReportPresenter = pdfBestellbriefReportPresenter;
        }

        /// <summary>
        /// Returns Erfolg with the joined sent-order text when no error was collected, otherwise
        /// Fehlschlag carrying the errors and that same text.
        /// </summary>
        [OperationBehavior(Impersonation =
            ImpersonationOption.Allowed)]
        public Ergebnis<string> ErmittleBestellbriefbelegeUndSendePerMailAnLieferanten(
            ServerParameter serverParameter, List<LieferantenBestellung> lieferantenBestellungListe, Mkto mkto, bool filialweiseDrucken, bool sortierungFilialeArtikel, bool mitfilialAdresse)
        {
            var pruefeParameter = _PruefeParameterBestellBrief(serverParameter, lieferantenBestellungListe);

            if (pruefeParameter.HatFehler())
            {
                // Validation failures return before the accumulators are reset, with null as the
                // content.
                return Ergebnis<string>.Fehlschlag(pruefeParameter, null);
            }

            _ListeVersendet = new List<string>();
            _FehlerObjekt = new FehlerObjekt();

            try
            {
                // Orders with supplier keys 5, 7, 5 become two groups: key 5 with two orders and
                // key 7 with one, and each group is handled as one mail batch.
                var bestellungenJeLieferant = lieferantenBestellungListe.ToList().GroupBy(x => x.bkop_key_lief);
                var lieferanten =
                    _HoleLieferantenliste(bestellungenJeLieferant.ToList());

                // When no supplier comes back at all, the call fails with a single error and no
                // mail is sent.
                if (lieferanten == null || !lieferanten.Any())
                {
                    return Ergebnis<string>.Fehlschlag(new FehlerObjekt(ElvoNex.Resourcen.StaticsResourcen.Resourcen["KeinLieferantGefunden"], null, 0), null);
                }

                foreach (var item in bestellungenJeLieferant)
                {
                    // A supplier missing from the fetched list, or one without an email address,
                    // records an error and its whole group is skipped.
                    var liefEmails = _ErmittleMailadresse(lieferanten, item.Key);

                    if (liefEmails.Fehlerhaft())
                    {
                        _FehlerObjekt.AddRange(liefEmails.Fehler);
                        continue;
                    }

                    var ergebnis = _ErzeugeBestellbriefReportUndVersendeEmail(item.ToList(), mkto, filialweiseDrucken,
                        sortierungFilialeArtikel, mitfilialAdresse, liefEmails.Inhalt);

                    // Text is taken only from group results for which Erfolgreich() holds; a group
                    // result with errors contributes only its errors.
                    if (ergebnis != null &&
                        ergebnis.Erfolgreich() && !string.IsNullOrEmpty(ergebnis.Inhalt))
                    {
                        _ListeVersendet.Add(ergebnis.Inhalt);
                    }

                    if (ergebnis != null && ergebnis.Fehlerhaft())
                    {
                        _FehlerObjekt.AddRange(ergebnis.Fehler);
                    }
                }

            }
            catch (Exception exUp)
            {
                // An exception ends the loop, so the remaining groups are not processed, but the
                // lines gathered so far are still returned.
                _FehlerObjekt.AddRange(
                    new FehlerObjekt(exUp.Message, null, 0));
            }

            // The lines "A" and "B" give "A\r\nB\r\n", and no lines give an empty string.
            var stringVersendet = _ListeVersendet.Any() ? string.Join("\r\n", _ListeVersendet) + "\r\n" : string.Empty;

            if (!_FehlerObjekt.HatFehler())
            {
                return Ergebnis<string>.Erfolg(stringVersendet);
            }

            return
                Ergebnis<string>.Fehlschlag(_FehlerObjekt, stringVersendet);
        }

        /// <summary>
        /// The error message names the supplier by lief_kurz when that is available, and otherwise
        /// by its key in invariant form, for example 42 gives "42".
        /// </summary>
        private Ergebnis<string> _ErmittleMailadresse(IEnumerable<Lief> lieferanten, int keyLief)
        {
            var lief = lieferanten.FirstOrDefault(x => x.lief_key_lief == keyLief);

            if (lief == null || string.IsNullOrEmpty(lief.adre_email))
            {
                var fehlerObjekt =
                    new FehlerObjekt(
                        string.Format(StaticsResourcen.Resourcen["KeineEmailadresseHinterlegt"],
                            lief != null && lief.lief_kurz != null ? lief.lief_kurz : keyLief.ToString(CultureInfo.InvariantCulture)),
                        null, 0);

                return Ergebnis<string>.Fehlschlag(fehlerObjekt, null);
            }

            return Ergebnis<string>.Erfolg(lief.adre_email);
        }

        /// <summary>
        /// Converts the group keys to invariant strings and requests the suppliers with istRetoure
        /// set to false.
        /// </summary>
        private List<Lief> _HoleLieferantenliste(
            IEnumerable<IGrouping<int, LieferantenBestellung>> bestellungenJeLieferant)
        {
            var alleLieferanten =
                _HoleLieferantenMitEmailAdresse(bestellungenJeLieferant.Select(gruppe => gruppe.Key.ToString(CultureInfo.InvariantCulture)).ToList()
                    , false);
            return alleLieferanten;
        }



        private List<Lief> _HoleLieferantenMitEmailAdresse(IList<string> listeKeyliefs, bool istRetoure)
        {
            var liste =
                _LiefService.HoleAlleLieferantenMitEmailadresse(_ServerParameter,
                    listeKeyliefs, istRetoure);

            // Yields null when the service returns null, and the caller treats null the same way
            // as an empty list.
            return liste?.ToList();
        }

        /// <summary>
        /// Returns an empty FehlerObjekt on success. The server parameters are stored only when
        /// both checks pass.
        /// </summary>
        private FehlerObjekt _PruefeParameterBestellBrief(
            ServerParameter serverParameter,
            IEnumerable<LieferantenBestellung> retourenUebersichtListe)
        {

            if (serverParameter == null)
            {
                return new FehlerObjekt(
                    StaticsResourcen.Resourcen["ServerParameterNichtGesetzt"], null, 0);
            }

            if (retourenUebersichtListe == null || !retourenUebersichtListe.Any())
            {
                return new FehlerObjekt(
                    StaticsResourcen.Resourcen["KeinePositionenAusgewaehlt"], null, 0);
            }

            _ServerParameter = serverParameter;

            return new FehlerObjekt();
        }

        /// <summary>
        /// Skips EDI orders and orders whose report fails, builds one mail per remaining order, and
        /// sends all of them together. A display line is added when the mail is prepared, so if the
        /// send fails the result is Fehlschlag but still lists those orders.
        /// </summary>
        private Ergebnis<string> _ErzeugeBestellbriefReportUndVersendeEmail(
            IEnumerable<LieferantenBestellung> lieferantenBestellungListe, Mkto mkto, bool filialweiseDrucken,
            bool sortierungFilialeArtikel, bool mitfilialAdresse, string lieferantenEmailAdresse)
        {
            var fehlerObjekt = new FehlerObjekt();

            var mailSendenParamterListe = new List<MailSendenParameter>();

            var displayInfo = new List<string>();

            var istEdiAuftrag = false;

            foreach (var bestellung in lieferantenBestellungListe)
            {
                istEdiAuftrag = _PruefeEdiAuftrag(bestellung);

                if (istEdiAuftrag)
                {
                    continue;
                }

                var reportParameterMailversand = _PdfBestellbriefReportPresenter.ErstellePdfReportFuerBestellbriefInByteArray(
                     _ServerParameter, bestellung, filialweiseDrucken, sortierungFilialeArtikel, mitfilialAdresse, mkto);

                if (reportParameterMailversand == null || !reportParameterMailversand.Erfolgreich())
                {
                    // When the report result is null or carries no errors of its own, a generic
                    // no-data error is recorded instead.
                    fehlerObjekt.AddRange(reportParameterMailversand != null && reportParameterMailversand.Fehler != null
                        ? reportParameterMailversand.Fehler
                        : new FehlerObjekt(StaticsResourcen.Resourcen["KeineDatenZumDruckenGefunden"], null, 0));
                    continue;
                }

                var mailSendenParamter = _HoleMailSendenParameterBestellbrief(bestellung, lieferantenEmailAdresse,
                    reportParameterMailversand.Inhalt);
                if (mailSendenParamter != null)
                {
                    mailSendenParamterListe.Add(mailSendenParamter);
                    displayInfo.Add(string.Format(StaticsResourcen.Resourcen["DerAuftragWurdeVersendet"], bestellung.bkop_Auftragsnr));
                }
            }

            if (istEdiAuftrag)
            {
                fehlerObjekt.AddRange(
                    new FehlerObjekt(StaticsResourcen.Resourcen["EDiAuftraegeWurdenNichtVersendet"], null, 0));
            }

            if (mailSendenParamterListe.Any())
            {
                // Sends once for the whole group using the key of mkto, so mkto must not be null
                // whenever at least one mail has been prepared.
                var sendeMail = _MailSenderServicer.SendeMail(_ServerParameter, mkto.mkto_key_mkto, mailSendenParamterListe);

                if (sendeMail == null || sendeMail.Fehlerhaft())
                {
                    fehlerObjekt.AddRange(sendeMail != null
                        ? sendeMail.Fehler
                        : new FehlerObjekt(StaticsResourcen.Resourcen["FehlerBeimVersendenDerEMail"], null, 0));
                }
            }

            var stringVersendet = displayInfo.Any() ? string.Join("\r\n", displayInfo) + "\r\n" : string.Empty;


            if (!fehlerObjekt.HatFehler())
            {
                return Ergebnis<string>.Erfolg(stringVersendet);
            }

            return Ergebnis<string>.Fehlschlag(fehlerObjekt, stringVersendet);
        }

        private MailSendenParameter _HoleMailSendenParameterBestellbrief(
            LieferantenBestellung bestellung, string lieferantenEmailAdresse, ReportParameterMailversand reportParameterMailversand)
        {
            var filename = _HoleBestellDateiname(bestellung);

            return _HoleMailSendenParameter(filename, lieferantenEmailAdresse, reportParameterMailversand);
        }

        private MailSendenParameter _HoleMailSendenParameter(
            string dateiname, string empfaenger, ReportParameterMailversand reportParameterMailversand)
        {
            // The mail is HTML: the subject comes from Betreff, and the body is the header, two
            // line breaks, then the footer.
            var testMail = new MailSendenParameter
            {
                Titel = reportParameterMailversand.Betreff,
                Text = $"{reportParameterMailversand.Kopfzeile}<br><br>{reportParameterMailversand.Fusszeile}<br>",
                IstHtml = true
            };
            testMail.FuegeEmpfaengerHinzu(empfaenger, string.Empty);
            // The PDF bytes are attached under the order-number file name from
            // _HoleBestellDateiname.
            testMail.FuegeByteAnhangHinzu(
                dateiname, reportParameterMailversand.RetourenReportPdf);

            return testMail;
        }

        /// <summary>
        /// Because &amp;&amp; binds tighter than ||, this is true when bkop_art_edi equals 2, or
        /// when lief_edi_abrufart is set together with a positive send key, or when lief_edem_empf
        /// is positive. For example, with art 0, abrufart true, send key null and edem_empf 3, the
        /// third test makes it true.
        /// </summary>
        private bool _PruefeEdiAuftrag(LieferantenBestellung bestellung)
        {
            return
            bestellung.bkop_art_edi == 2 ||
            bestellung.lief_edi_abrufart && _IstMmktoVersandGesetzt(bestellung) ||
            bestellung.lief_edem_empf != null && bestellung.lief_edem_empf.Value > 0;
        }

        private bool _IstMmktoAbrufGesetzt(LieferantenBestellung bestellung)
        {
            return bestellung.lief_key_mkto_abruf != null &&
                bestellung.lief_key_mkto_abruf > 0;
        }

        private bool _IstMmktoVersandGesetzt(LieferantenBestellung bestellung)
        {
            return bestellung.lief_key_mkto_versand != null &&
                bestellung.lief_key_mkto_versand > 0;
        }

        /// <summary>
        /// Order number 4711 gives "Auftragsnummer_4711.pdf".
        /// </summary>
        private string _HoleBestellDateiname(LieferantenBestellung lieferantenBestellung)
        {
            return $"Auftragsnummer_{lieferantenBestellung.bkop_Auftragsnr}.pdf";
        }
    }
}
