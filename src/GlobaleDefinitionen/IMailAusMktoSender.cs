using System.Collections.Generic;

namespace GlobaleDefinitionen
{
    /// <summary>Versendet Mails aus dem Postfach eines Marketingobjekts (mkto).</summary>
    public interface IMailAusMktoSender
    {
        /// <summary>Sendet jede Mail der Liste; das Ergebnis enthaelt die Anzahl der versendeten Mails.</summary>
        Ergebnis<int> SendeMail(ServerParameter serverParameter, int keyMkto, IList<MailSendenParameter> mails);
    }
}
