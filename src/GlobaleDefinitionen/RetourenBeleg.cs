/*
 * Gathers everything for one supplier return document: sender, head, article lines, address and
 * print settings; KeyLief and HausWaehrung are read through from the head and the client, giving 0
 * or null when those parts are missing.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace GlobaleDefinitionen
{
    /// <summary>Ein Retourenbeleg an einen Lieferanten: Absender (Mandant oder Filiale), Kopf und Positionen.</summary>
    [DataContract]
    public class RetourenBeleg
    {
        [DataMember] public BestellMandant Mandanten { get; set; }
        [DataMember] public BestellFiliale Filiale { get; set; }
        [DataMember] public RetourenBelegkopf Kopf { get; set; }
        [DataMember] public IList<RetourenBelegartikel> Artikel { get; set; }
        [DataMember] public Adre Adre { get; set; }
        [DataMember] public decimal VollerMwstSatzProzent { get; set; }
        [DataMember] public RetourenDruckart Druckart { get; set; }
        /// <summary>
        /// Retourenart is a byte, the same underlying type as RetourenArten, so that enum's values
        /// cast to it directly.
        /// </summary>
        [DataMember] public byte Retourenart { get; set; }
        [DataMember] public string Retourennummer { get; set; }
        [DataMember] public int KeyAbsender { get; set; }
        [DataMember] public bool FilialweiseDrucken { get; set; }
        [DataMember] public DateTime Druckdatum { get; set; }
        [DataMember] public string Lieferscheinnummer { get; set; }
        /// <summary>
        /// WeDatum is text, unlike Druckdatum, so any date formatting happens before it is set.
        /// </summary>
        [DataMember] public string WeDatum { get; set; }
        [DataMember] public string LetzterBearbeiter { get; set; }
        [DataMember] public string Veroeffentlicher { get; set; }
        [DataMember] public string VerEmail { get; set; }
        [DataMember] public string VerTelefon { get; set; }
        [DataMember] public DateTime? Veroeffentlichungsdatum { get; set; }
        [DataMember] public string Sprache { get; set; }
        [DataMember] public string FilialKurz { get; set; }
        [DataMember] public string SubReport { get; set; }
        [DataMember] public decimal GesamtEkNetto { get; set; }

        /// <summary>Der Lieferant des Belegs ist der des Kopfs.</summary>
        public int KeyLief
        {
            // Neither derived property has a DataMember attribute, so they are not serialized and
            // are recomputed from Kopf or Mandanten on every read.
            get { return Kopf == null ? 0 : Kopf.KeyLief; }
        }

        /// <summary>Die Hauswaehrung des Mandanten.</summary>
        public string HausWaehrung
        {
            // Each link of the chain is checked, so a null Mandanten or Mans yields null, not an
            // exception.
            get { return Mandanten == null || Mandanten.Mans == null ? null : Mandanten.Mans.mans_hauswaer; }
        }
    }
}
