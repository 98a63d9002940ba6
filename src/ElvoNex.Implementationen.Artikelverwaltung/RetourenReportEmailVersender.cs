/*
 * Sends return reports by e-mail to suppliers. The entry method checks its input, groups the given
 * returns by supplier key, loads all matching suppliers with e-mail addresses in one service call
 * and resolves each group's address. Each group is split into supplier returns and warehouse
 * returns. For each non-empty part, every return passes a supplier-status check and gets its PDF
 * from the report presenter, and the part's mails are handed to the mail sender in one call.
 * Errors and success texts build up in instance fields that the entry method resets at the start
 * of every call, so the helpers rely on that method having run first, and overlapping calls on one
 * instance share these fields.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.ServiceModel;
using ElvoNex.Implementationen.Artikelverwaltung.Report;
using ElvoNex.Implementationen.Edifact;
using ElvoNex.Resourcen;
using GlobaleDefinitionen;
using Implementationen;
// ReSharper disable LoopCanBeConvertedToQuery

namespace ElvoNex.Implementationen.Artikelverwaltung
{
    /// <summary>
    ///     Versendet RetourenReports per Mail
    /// </summary>
    public class RetourenReportEmailVersender : IRetourenReportEmailVersender
    {
        /// <summary>
        /// Set by _PruefeParameter and read by the presenter, mail and supplier calls. It is
        /// assigned before the list is checked, so it holds the latest non-null value even when the
        /// call then fails on an empty list.
        /// </summary>
        private ServerParameter _ServerParameter;

        /// <summary>
        ///     Service
        /// </summary>
        private readonly IPdfRetourenReportPresenter _PdfRetourenReportPresenter;

        /// <summary>
        /// Receives every collected MailSendenParameter of one supplier group and return type in a
        /// single call, together with the mkto key.
        /// </summary>
        private readonly IMailAusMktoSender _MailSenderServicer;

        /// <summary>
        /// Supplies the suppliers with e-mail addresses for the grouped supplier keys.
        /// </summary>
        private readonly ILiefService _LiefService;
        /// <summary>
        /// Errors of the whole run. It is reset per entry call and every helper appends to it, so
        /// one failing return or group does not stop the others.
        /// </summary>
        private FehlerObjekt _FehlerObjekt;
        /// <summary>
        /// Success texts of all parts across all groups, joined into the string the entry method
        /// returns.
        /// </summary>
        private List<string> _ListeVersendet;
        /// <summary>
        /// Success lines of the current part only. It is refilled on each call of
        /// _ErzeugeRetourenReportUndVersendeEmail and emptied again when sending fails, so only
        /// mails handed over without error are reported.
        /// </summary>
        private List<string> _MailsenderParameterVersendet;
        /// <summary>
        /// Mail parameters built for the current part. It is recreated for each part, so every
        /// SendeMail call carries just that part's reports.
        /// </summary>
        private IList<MailSendenParameter> _MailSendenParameterListe;

        /// <summary>
        ///     Initialisiert eine neue Instanz der <see cref="RetourenReportEmailVersender" /> Klasse.
        /// </summary>
        public RetourenReportEmailVersender() : this(
            new PdfRetourenReportPresenter(),
            new MailAusMktoSender(),
            new LiefImplementation())
        {
        }

        /// <summary>
        ///     Initialisiert eine neue Instanz der <see cref="RetourenReportEmailVersender" /> Klasse.
        /// </summary>
        /// <param name="pdfReportPresenter"></param>
        /// <param name="mailAusMktoSender"></param>
        /// <param name="liefService"></param>
        public RetourenReportEmailVersender(
                                        IPdfRetourenReportPresenter pdfReportPresenter,
                                        IMailAusMktoSender mailAusMktoSender,
                                        ILiefService liefService
                                        )
        {
            // The parameterless constructor wires the concrete presenter, mail sender and supplier
            // implementation; this one lets substitutes be passed in.
            _PdfRetourenReportPresenter = pdfReportPresenter;
            _MailSenderServicer = mailAusMktoSender;
            _LiefService = liefService;
        }

        /// <summary>
        ///     Aufrufende Methode zum <br></br>
        ///     Gruppieren der Retouren nach Lieferant <br></br>
        ///     Erzeugen des Reports <br></br>
        ///     Ins Mailsendenparameter einfuegen und versenden
        /// </summary>
        /// <param name="mkto"></param>
        /// <param name="serverParameter"></param>
        /// <param name="retourenUebersichtListe">
        ///     Liste der Retouren die verarbeitet werden sollen und denen zugehorige Lieferanten in
        ///     der Klasse Lieferantenretouren enthält
        /// </param>
        /// <returns>FehlerObjekt mit Fehlertexten, evtl. Wertung, Liste Versendeter Belege nach Erfolg </returns>
        [OperationBehavior(Impersonation = ImpersonationOption.Allowed)]
        public Ergebnis<string> ErmittleRetourenbelegeUndSendePerMailAnLieferanten(
                                                            ServerParameter serverParameter,
                                                            List<RetourenUebersicht> retourenUebersichtListe,
                                                            Mkto mkto
                                                            )
        {
            // Rejects a null server parameter and a null or empty list before the error and
            // success fields are reset, so nothing else runs in that case.
            var fehlerObjekt = _PruefeParameter(serverParameter, retourenUebersichtListe);

            if (fehlerObjekt.HatFehler())
            {
                return Ergebnis<string>.Fehlschlag(fehlerObjekt);
            }

            // Reset on every call because the helpers only append to these fields; without the
            // reset, errors and sent documents of a previous call would show up in this result.
            _FehlerObjekt = new FehlerObjekt();
            _ListeVersendet = new List<string>();

            try
            {
                // Example: returns for supplier keys 7, 12 and 7 give two groups, key 7 with two
                // returns and key 12 with one. Each group later gets one address lookup.
                var retourenUebersichtListeGruppiertNachLieferant = retourenUebersichtListe
                                                                    .GroupBy(x => x.rvwp_key_lief)
                                                                    .ToList();

                // One service call loads the suppliers for all groups. A null or empty answer ends
                // the run with KeinLieferantGefunden, since no group could get an address.
                var listeLieferant = _HoleLieferanten(retourenUebersichtListeGruppiertNachLieferant);
                if (listeLieferant == null || !listeLieferant.Any())
                {
                    return Ergebnis<string>.Fehlschlag(
                                                       new FehlerObjekt(
                                                           StaticsResourcen.Resourcen["KeinLieferantGefunden"]));
                }

                foreach (var retourenGruppiert in retourenUebersichtListeGruppiertNachLieferant)
                {
                    // A missing supplier or empty address skips only this group. Its error is kept
                    // and the remaining groups go on.
                    var empfaengeremailErgebnis = _ErmittleMailadresse(listeLieferant, retourenGruppiert.Key);
                    if (empfaengeremailErgebnis.Fehlerhaft())
                    {
                        _FehlerObjekt.AddRange(empfaengeremailErgebnis.Fehler);
                        continue;
                    }

                    // Called once per return type with the same group. Each call filters to its
                    // own type and sends its own batch, so a group holding both types can lead to
                    // two SendeMail calls, and returns of any other type are not sent at all.
                    _ErzeugeReportFuerKundeOderLagerretoureUndVersendeMail(  mkto,
                                                                            retourenGruppiert.ToList(),
                                                                            empfaengeremailErgebnis.Inhalt,
                                                                            RetourenArten.Lieferantenretoure);
                    _ErzeugeReportFuerKundeOderLagerretoureUndVersendeMail(  mkto,
                                                                            retourenGruppiert.ToList(),
                                                                            empfaengeremailErgebnis.Inhalt,
                                                                            RetourenArten.Lagerretoure);
                }
            }
            catch (Exception ex)
            {
                // An exception stops the loop but is recorded as an error, so the texts of groups
                // already sent are still returned below.
                _FehlerObjekt.AddRange(new FehlerObjekt(ex.Message));
            }

            // Example: two success lines A and B give "A\r\nB\r\n"; no lines give an empty string.
            var erfolgreichErzeugt = _ListeVersendet.Any()
                                         ? string.Join("\r\n", _ListeVersendet) + "\r\n"
                                         : string.Empty;

            // A failure still carries the success text, so the caller learns which documents went
            // out despite the errors.
            return !_FehlerObjekt.HatFehler()
                       ? Ergebnis<string>.Erfolg(erfolgreichErzeugt)
                       : Ergebnis<string>.Fehlschlag(_FehlerObjekt, erfolgreichErzeugt);
        }

        /// <summary>
        ///     Wählt alle Retouren nach dem übergbeben Art raus <br></br>
        ///     Erzeugt Reports und gibt das Ergebnis des Aufrufes an die Liste der versendeten Mail und mg. Auftretende Fehler
        ///     weiter
        /// </summary>
        /// <param name="lieferantenretouren"></param>
        /// <param name="empfaengerEmailadresse"></param>
        /// <param name="retourenart"></param>
        private void _ErzeugeReportFuerKundeOderLagerretoureUndVersendeMail(
                                                                            Mkto mkto,
                                                                            IEnumerable<RetourenUebersicht>
                                                                            lieferantenretouren,
                                                                            string empfaengerEmailadresse,
                                                                            RetourenArten retourenart)
        {
            // Materialized once, so the Any check and the later loop both work on the same
            // filtered list.
            var retourenNachRetourenart = _ErmittleAusgewaehlteRetourenNachArt(
                                                                               lieferantenretouren,
                                                                               retourenart);

            // No return of this type in the group means no report and no mail.
            if (!retourenNachRetourenart.Any())
            {
                return;
            }

            var ergebnis = _ErzeugeRetourenReportUndVersendeEmail(
                                                                  retourenNachRetourenart,
                                                                  mkto,
                                                                  empfaengerEmailadresse);
            // Only a non-empty success text is added, so a part whose mails all failed leaves no
            // blank line.
            if (ergebnis != null && !string.IsNullOrEmpty(ergebnis.Inhalt))
            {
                _ListeVersendet.Add(ergebnis.Inhalt);
            }
            if (ergebnis != null && ergebnis.Fehlerhaft())
            {
                _FehlerObjekt.AddRange(ergebnis.Fehler);
            }
        }


        /// <summary>
        ///     Sucht zu dem übergebenen Lieferanten die Email. Kommt es hierbei zu einem Fehler, wird dieser im Ergebnis
        ///     zurogegeben.
        /// </summary>
        /// <param name="lieferanten"></param>
        /// <param name="keyLief"></param>
        /// <returns></returns>
        private Ergebnis<string> _ErmittleMailadresse( IEnumerable<Lief> lieferanten, int keyLief)
        {
            // Looks up the supplier by key; if the key occurs more than once, the first match
            // wins.
            var lieferant = lieferanten.FirstOrDefault(x => x.lief_key_lief == keyLief);
            if (lieferant == null || string.IsNullOrEmpty(lieferant.adre_email))
            {
                // The message names the supplier's short name. When the supplier is missing or has
                // no short name, it names the key in invariant form, e.g. key 4711 gives "4711".
                var fehler = new FehlerObjekt(
                                              string.Format(   StaticsResourcen.Resourcen[
                                                                          "KeineEmailadresseHinterlegt"],
                                                                         lieferant == null
                                                                         ||
                                                                         lieferant.lief_kurz
                                                                         == null
                                                                             ? keyLief.ToString(
                                                                                                CultureInfo
                                                                                                    .InvariantCulture)
                                                                             : lieferant.lief_kurz));
                return Ergebnis<string>.Fehlschlag(fehler);
            }

            return Ergebnis<string>.Erfolg(lieferant.adre_email);
        }

        /// <summary>
        ///     Holt aus der Datenbank zu den in der Liste vorhandenen Retouren alle Lieferanten welche hinerlegt sind
        /// </summary>
        /// <param name="retourenUebersichtListeGruppiertNachLieferant"></param>
        /// <returns> Die gefundenen Lieferanten. null wenn nichts gefunden wird</returns>
        private List<Lief> _HoleLieferanten(IEnumerable<IGrouping<int, RetourenUebersicht>>   retourenUebersichtListeGruppiertNachLieferant)
        {
            // The supplier keys go to the service as strings.
            var listeAlleRetourenKeyLiefs = _HoleAlleRetourenKeyliefsInEineStringliste(retourenUebersichtListeGruppiertNachLieferant);

            var listeLieferant = _HoleLieferantenMitEmailAdresse(
                                                                 listeAlleRetourenKeyLiefs,
                                                                 true);
            return listeLieferant;
        }

        /// <summary>
        ///     Prueft ob das FehlerObjekt gefuellt wurde. Wenn es belegt wird ist mit einem Fehler verarbeitung zu stoppen
        /// </summary>
        /// <param name="retourenUebersichtListe"></param>
        /// <returns></returns>
        private FehlerObjekt _PruefeParameter(
                                              ServerParameter serverParameter,
                                              IEnumerable<RetourenUebersicht> retourenUebersichtListe)
        {
            if (serverParameter == null)
            {
                return new FehlerObjekt(
                    StaticsResourcen.Resourcen["ServerParameterNichtGesetzt"]);
            }

            _ServerParameter = serverParameter;

            // An empty list counts as no selection and gets the same message as a null list.
            if (retourenUebersichtListe == null || !retourenUebersichtListe.Any())
            {
                return new FehlerObjekt(
                    StaticsResourcen.Resourcen["KeinePositionenAusgewaehlt"]);
            }

            return new FehlerObjekt();
        }

        /// <summary>
        ///     Erstellt aus allen in der Liste vorhandenen Keylief eine String Liste
        /// </summary>
        /// <param name="retourenUebersichtListeGruppiertNachLieferant"></param>
        /// <returns></returns>
        private List<string> _HoleAlleRetourenKeyliefsInEineStringliste(
                                                IEnumerable<IGrouping<int, RetourenUebersicht>>
                                                retourenUebersichtListeGruppiertNachLieferant)
        {
            // One string per group, so each supplier key appears once. Example: groups for keys 12
            // and 7 give "12" and "7".
            return retourenUebersichtListeGruppiertNachLieferant
                .Select(gruppe => gruppe.Key.ToString(CultureInfo.InvariantCulture)).ToList();
        }

        /// <summary>
        ///     erstellt nach <paramref name="art"></paramref>
        ///     eine neue liste mit den <paramref name="retourenUebersichten"></paramref>
        /// </summary>
        /// <param name="retourenUebersichten"></param>
        private List<RetourenUebersicht> _ErmittleAusgewaehlteRetourenNachArt(IEnumerable<RetourenUebersicht> retourenUebersichten, RetourenArten art)
        {
            // Both sides are compared as decimal, so the field and the enum match by numeric value
            // only.
            var liste = retourenUebersichten.Where(x => (decimal)x.rvwp_retourenart == (decimal)art);
            return new List<RetourenUebersicht>(liste);
        }

        /// <summary>
        ///     Für jedewe in der liste übergenenben Retoure wird das Ergebnis der Operationen
        ///     <see cref="_PruefeStatusLieferant"></see>
        ///     <see cref="_FuelleMailsendenParameterliste"></see>
        ///     abgewartet.
        /// </summary>
        /// <param name="retourenListe"></param>
        /// <param name="mkto"></param>
        /// <param name="empfaengerEmailadresse"></param>
        /// <returns></returns>
        private Ergebnis<string> _ErzeugeRetourenReportUndVersendeEmail(
                                                               IEnumerable<RetourenUebersicht> retourenListe,
                                                               Mkto mkto, string empfaengerEmailadresse)
        {
            // Both lists are recreated here, so a batch holds only this part's reports and success
            // lines.
            _MailSendenParameterListe = new List<MailSendenParameter>();
            _MailsenderParameterVersendet = new List<string>();
            foreach (var retoure in retourenListe)
            {
                // Returns with an unsuitable supplier status are skipped; the status check has
                // already recorded the reason.
                if (_PruefeStatusLieferant(retoure))
                {
                    continue;
                }

                // Each return gets its own PDF. The presenter checks the return and picks the
                // report kind from its return type.
                var ergebnisAusDruckenInklReportPdfInByteArray =
                    _PdfRetourenReportPresenter.ErstellePdfReportFuerRetourenInByteArray(_ServerParameter, retoure, mkto);

                // A null or failed result skips only this return. Its error is kept, or
                // KeineDatenZumDruckenGefunden when the result has none.
                if (ergebnisAusDruckenInklReportPdfInByteArray == null
                    || !ergebnisAusDruckenInklReportPdfInByteArray.Erfolgreich())
                {
                    _FehlerObjekt.AddRange(
                                           ergebnisAusDruckenInklReportPdfInByteArray != null
                                           && ergebnisAusDruckenInklReportPdfInByteArray.Fehler != null
                                               ? ergebnisAusDruckenInklReportPdfInByteArray.Fehler
                                               : new FehlerObjekt(
                                                     StaticsResourcen
                                                         .Resourcen[
                                                                    "KeineDatenZumDruckenGefunden"]));
                    continue;
                }

                // Hier ist alles in Ordnung, dies wird gemacht

                /* 1.) Dateiname überlegen
                * 2.) Parameter für den Mailversand gewinnen
                * 3.) Pdf in Bytearray erstellt -> ist fertig
                * 4.) versenden
                */
                _FuelleMailsendenParameterliste(
                                                empfaengerEmailadresse,
                                                retoure,
                                                ergebnisAusDruckenInklReportPdfInByteArray.Inhalt);
            }



            // Nothing is sent when every return of the part was skipped or failed.
            if (_MailSendenParameterListe.Any())
            {
                // All mail parameters of the part go to the mail sender in one call, together with
                // the key taken from mkto.
                var ergebnis = _MailSenderServicer.SendeMail(_ServerParameter, mkto.mkto_key_mkto, _MailSendenParameterListe);
                // A null or failed answer counts for the whole batch. The success lines are
                // dropped and the error is recorded, or FehlerBeimVersendenDerEMail when there is
                // no answer.
                if (ergebnis == null || ergebnis.Fehlerhaft())
                {
                    // es wird nichts als Erfolgreich versendet gemeldet
                    _MailsenderParameterVersendet = new List<string>();

                    _FehlerObjekt.AddRange(
                                           ergebnis == null
                                               ? new FehlerObjekt(
                                                     StaticsResourcen
                                                         .Resourcen[
                                                                    "FehlerBeimVersendenDerEMail"])
                                               : ergebnis.Fehler);
                }
            }

            // Joined as in the entry method: lines are separated and ended by "\r\n".
            var erfolgreichGeneriert = _MailsenderParameterVersendet.Any()
                                         ? string.Join("\r\n", _MailsenderParameterVersendet)
                                           + "\r\n"
                                         : string.Empty;

            return !_FehlerObjekt.HatFehler()
                       ? Ergebnis<string>.Erfolg(erfolgreichGeneriert)
                       : Ergebnis<string>.Fehlschlag(_FehlerObjekt, erfolgreichGeneriert);
        }

        /// <summary>
        ///     1.) Dateiname überlegen
        ///     2.) Parameter für den Mailversand gewinnen und in die bestimmte Liste
        /// </summary>
        /// <param name="empfaengerEmailadresse"></param>
        /// <param name="retouren"></param>
        /// <param name="ergebnisAusDruckenInklReportPdfInByteArray"></param>
        private void _FuelleMailsendenParameterliste(
                                                string empfaengerEmailadresse,
                                                RetourenUebersicht retouren,
                                                ReportParameterMailversand ergebnisAusDruckenInklReportPdfInByteArray)
        {
            var dateiName = _HoleRetourDateiname(retouren);

            var mailSendenParameter = _HoleMailSendenParameter(
                                                              dateiName,
                                                              empfaengerEmailadresse,
                                                              ergebnisAusDruckenInklReportPdfInByteArray);
            if (mailSendenParameter == null)
            {
                return;
            }

            // The mail parameter and its success line are added together, so the success list
            // matches the batch until sending fails.
            _MailSendenParameterListe.Add(mailSendenParameter);
            _MailsenderParameterVersendet.Add(string.Format(StaticsResourcen.Resourcen["DerBelegWurdeAnLieferantVersendet"], retouren.rvwp_retourennummer));
        }

        /// <summary>
        /// Prüft ob der Lieferantenstatus fehlerhaft ist
        /// </summary>
        /// <param name="retouren"></param>
        /// <returns>true = fehlerhaft </returns>
        private bool _PruefeStatusLieferant(RetourenUebersicht retouren)
        {
            // Status values below 3 are rejected with the not-published message, which names
            // agru_anr rather than the return number.
            if (retouren.rvwp_status_lieferant < 3)
            {
                _FehlerObjekt.AddRange(new FehlerObjekt(string.Format(    StaticsResourcen.Resourcen["DerBelegKannNichtVersendetWerdenNichtVeroeffentlicht"],
                                                                             retouren.agru_anr
                                            )));
                return true;
            }

            // The Erledigt status is rejected as well; this message names the return number.
            if (retouren.rvwp_status_lieferant == (byte)StatusLieferantEnum.Erledigt)
            {
                _FehlerObjekt.AddRange(new FehlerObjekt(string.Format(    StaticsResourcen.Resourcen["DerBelegKannNichtVersendetWerdenErledigt"],
                                                                             retouren.rvwp_retourennummer
                                                       )));
                return true;
            }

            // Any other status lets the return be printed and sent.
            return false;

        }

        /// <summary>
        /// Erstellt aus den gegebenen Parameter die notwendigen Informationen für den Versand per Email ab Marketingobjekt
        /// </summary>
        /// <param name="dateiname"></param>
        /// <param name="empfaenger"></param>
        /// <param name="reportParameterMailversand"></param>
        /// <returns></returns>
        private MailSendenParameter _HoleMailSendenParameter(string dateiname, string empfaenger, ReportParameterMailversand reportParameterMailversand)
        {
            // The subject comes from the report's Betreff. The body is HTML built from header and
            // footer, e.g. Kopfzeile "A" and Fusszeile "B" give "A<br><br>B<br>".
            var mailSendenParameter = new MailSendenParameter
                                          {
                                              Titel = reportParameterMailversand.Betreff,
                                              Text = $"{reportParameterMailversand.Kopfzeile}<br><br>{reportParameterMailversand.Fusszeile}<br>",
                                              IstHtml = true
            };

            // One recipient with an empty display name, and the PDF bytes attached under the given
            // filename.
            mailSendenParameter.FuegeEmpfaengerHinzu(empfaenger, string.Empty);
            mailSendenParameter.FuegeByteAnhangHinzu(dateiname, reportParameterMailversand.RetourenReportPdf);
            return mailSendenParameter;
        }

        /// <summary>
        /// Ermittelt mit den in der Methode übergenenen Werten die Lieferanten. Wenn nichts gefunden wird wird null zurückgegebn da dies ein fehlerhafter Vorgang ist
        /// </summary>
        /// <param name="listeKeyliefs"></param>
        /// <param name="istRetoure"></param>
        /// <returns></returns>
        private List<Lief> _HoleLieferantenMitEmailAdresse(IList<string> listeKeyliefs, bool istRetoure)
        {
            // Only the supplier keys of the current run are passed; _HoleLieferanten sets
            // istRetoure to true.
            var listeLieferant = _LiefService.HoleAlleLieferantenMitEmailadresse(
                                                                                      _ServerParameter,
                                                                                      listeKeyliefs,
                                                                                      istRetoure);

            // The answer is copied into a new list. A null answer stays null, and the entry method
            // treats it like an empty list.
            return listeLieferant != null ? new List<Lief>(listeLieferant) : null;

        }

        /// <summary>
        /// Stellt Informationen über den in Retouren beinhaltenten Dateinamen zur Verfügung
        /// </summary>
        /// <param name="retoure"></param>
        /// <returns></returns>
        private string _HoleRetourDateiname(RetourenUebersicht retoure)
        {
            // Example: return number R100 gives "Retourennummer_R100.pdf"; a null number gives
            // "Retourennummer_.pdf".
            return $"Retourennummer_{retoure.rvwp_retourennummer}.pdf";
        }
    }
}
