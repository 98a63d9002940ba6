/*
 * Collects the subject, body, HTML flag, recipients and attachments for one mail. The constructor
 * creates both lists, and because their setters are private, callers fill them only through the
 * two add methods.
 */
using System.Collections.Generic;

namespace GlobaleDefinitionen
{
    /// <summary>Eine zu versendende Mail: Betreff, Text, Empfaenger (Adresse, Name) und Anhaenge (Dateiname, Inhalt).</summary>
    public class MailSendenParameter
    {
        public MailSendenParameter()
        {
            // Created here so that both add methods always find a list.
            Empfaenger = new List<KeyValuePair<string, string>>();
            Anhaenge = new List<KeyValuePair<string, byte[]>>();
        }

        public string Titel { get; set; }
        public string Text { get; set; }
        public bool IstHtml { get; set; }
        public List<KeyValuePair<string, string>> Empfaenger { get; private set; }
        public List<KeyValuePair<string, byte[]>> Anhaenge { get; private set; }

        public void FuegeEmpfaengerHinzu(string adresse, string name)
        {
            // Appends without checks: the same address added twice appears twice, and null values
            // are stored as given.
            Empfaenger.Add(new KeyValuePair<string, string>(adresse, name));
        }

        public void FuegeByteAnhangHinzu(string dateiname, byte[] inhalt)
        {
            // Stores the array reference, not a copy, so later changes to the array show up in the
            // attachment.
            Anhaenge.Add(new KeyValuePair<string, byte[]>(dateiname, inhalt));
        }
    }
}
