/*
 * Sends a batch of mails using the sender address and name of one marketing object, looked up by
 * client and key. Without that object or its address, nothing is sent and a failure is returned.
 * All mails go through one SMTP client. The number sent is returned both on success and on
 * failure, so a caller can tell how many went out before an error stopped the batch.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net.Mail;
using ElvoNex.Datenzugriff;
using GlobaleDefinitionen;

namespace ElvoNex.Implementationen.Edifact
{
    /// <summary>
    /// Sendet Mails mit dem Postfach (Absender) des Marketingobjekts ueber den SMTP-Server aus App.config (SmtpHost, SmtpPort).
    /// </summary>
    public class MailAusMktoSender : IMailAusMktoSender
    {
        private readonly DatenMapper<Mkto> _MktoMapper;

        public MailAusMktoSender() : this(new DatenMapper<Mkto>())
        {
        }

        public MailAusMktoSender(DatenMapper<Mkto> mktoMapper)
        {
            _MktoMapper = mktoMapper;
        }

        public Ergebnis<int> SendeMail(ServerParameter serverParameter, int keyMkto, IList<MailSendenParameter> mails)
        {
            // The object is filtered by client and key; FirstOrDefault takes the first match.
            var mkto = _MktoMapper.HoleAlleFuerFilter(serverParameter, new List<Filterkriterium>
            {
                Filterkriterium.FilterkriteriumFuer(Filtertyp.Und, Operator.Gleich, "mkto_mandant", serverParameter.Mandant),
                Filterkriterium.FilterkriteriumFuer(Filtertyp.Und, Operator.Gleich, "mkto_key_mkto", keyMkto)
            }).FirstOrDefault();

            if (mkto == null || string.IsNullOrEmpty(mkto.mkto_email))
            {
                return Ergebnis<int>.Fehlschlag(new FehlerObjekt(string.Format(Resourcen.StaticsResourcen.Resourcen["KeinAbsenderImMarketingobjekt"], keyMkto)));
            }

            var versendet = 0;
            try
            {
                // A non-numeric SmtpPort raises FormatException here, which the handler below
                // turns into a failure result.
                using (var smtpClient = new SmtpClient(ConfigurationManager.AppSettings["SmtpHost"], int.Parse(ConfigurationManager.AppSettings["SmtpPort"], CultureInfo.InvariantCulture)))
                {
                    foreach (var mail in mails)
                    {
                        // Each message is disposed after sending, which also disposes its
                        // attachments and their streams.
                        using (var nachricht = new MailMessage { From = new MailAddress(mkto.mkto_email, mkto.mkto_name), Subject = mail.Titel, Body = mail.Text, IsBodyHtml = mail.IstHtml })
                        {
                            mail.Empfaenger.ForEach(x => nachricht.To.Add(new MailAddress(x.Key, x.Value)));
                            // Each attachment entry maps a file name to its byte content.
                            mail.Anhaenge.ForEach(x => nachricht.Attachments.Add(new Attachment(new MemoryStream(x.Value), x.Key)));
                            smtpClient.Send(nachricht);
                            versendet++;
                        }
                    }
                }
            }
            catch (Exception ex) when (ex is SmtpException || ex is FormatException || ex is InvalidOperationException)
            {
                // The first failure ends the batch, and versendet counts only the mails sent
                // before it.
                return Ergebnis<int>.Fehlschlag(new FehlerObjekt(Resourcen.StaticsResourcen.Resourcen["FehlerBeimVersendenDerEMail"], ex.Message), versendet);
            }

            return Ergebnis<int>.Erfolg(versendet);
        }
    }
}
