/*
 * Carries one size of an inter-branch transfer as a flat row: its lsbp key, the article and
 * package delivery note numbers, the article texts, the sending and receiving branch as both names
 * and numbers, status, dates, quantities and an optional picture.
 */
using System;
using System.Runtime.Serialization;

namespace GlobaleDefinitionen
{
    /// <summary>Eine Groesse eines Transfers zwischen Filialen: Position (lsbp) eines Artikellieferscheins (lsbk) mit Artikel und Filialen.</summary>
    [DataContract]
    public class TrfsPosition : AbbildungBasis
    {
        [DataMember] public int KeyLsbp { get; set; }
        [DataMember] public string ArtikelLieferscheinnummer { get; set; }
        [DataMember] public string PaketLieferscheinnummer { get; set; }
        [DataMember] public string Hersteller { get; set; }
        [DataMember] public string Herstellerartikelnummer { get; set; }
        [DataMember] public string Artikelnummer { get; set; }
        [DataMember] public string Modell { get; set; }
        [DataMember] public string Groesse { get; set; }
        [DataMember] public string Sortiment { get; set; }
        [DataMember] public string VonFiliale { get; set; }
        [DataMember] public string AnFiliale { get; set; }
        [DataMember] public int VonFiliFili { get; set; }
        [DataMember] public int AnFiliFili { get; set; }
        [DataMember] public string Benutzer { get; set; }
        /// <summary>
        /// StatusTransfer is the enum value, ordered from Gedruckt (1) to Retoure (5); TrfsStatus
        /// is a separate text, and nothing here keeps the two in step.
        /// </summary>
        [DataMember] public StatusTransfer StatusTransfer { get; set; }
        [DataMember] public string TrfsStatus { get; set; }
        [DataMember] public DateTime? AnlageDatum { get; set; }
        [DataMember] public DateTime? Buchungsdatum { get; set; }
        [DataMember] public DateTime? Empfangen { get; set; }
        [DataMember] public int Tage { get; set; }
        [DataMember] public int Menge { get; set; }
        /// <summary>
        /// Offen sits beside Menge; TrfsBuchnungsEinstellungen with Menge 0 books this open
        /// quantity.
        /// </summary>
        [DataMember] public int Offen { get; set; }
        [DataMember] public string Bildname { get; set; }
        [DataMember] public byte[] BildByteArray { get; set; }
    }
}
