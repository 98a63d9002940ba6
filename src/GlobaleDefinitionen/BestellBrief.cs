/*
 * Gathers what one order letter to a supplier needs as a serializable contract: head, sender,
 * branch, positions, overall quantity and value, and print switches. The four read-only properties
 * at the end forward to the head, so Kopf must be set before any of them is read.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace GlobaleDefinitionen
{
    /// <summary>Die Daten eines Bestellbriefs an einen Lieferanten: Kopf, Absender, Filiale, Positionen und Summen.</summary>
    [DataContract]
    public class BestellBrief : AbbildungBasis
    {
        [DataMember] public BestellKopf Kopf { get; set; }
        [DataMember] public BestellMandant Mandanten { get; set; }
        [DataMember] public BestellFiliale Filiale { get; set; }
        [DataMember] public List<BestellArtikel> Artikel { get; set; }
        [DataMember] public int KeyFili { get; set; }
        [DataMember] public string Benutzer { get; set; }
        [DataMember] public decimal GesamtMenge { get; set; }
        [DataMember] public decimal GesamtWert { get; set; }
        [DataMember] public bool FilialweiseDrucken { get; set; }
        [DataMember] public bool AnschreibenDrucken { get; set; }
        [DataMember] public bool BestellbriefMitFilialadressen { get; set; }
        [DataMember] public string Sprache { get; set; }
        [DataMember] public string FilialKurz { get; set; }
        [DataMember] public string FilialKundenNr { get; set; }
        [DataMember] public string DetailTitel { get; set; }
        [DataMember] public string SubReport { get; set; }

        /// <summary>
        /// These shortcuts carry no DataMember attribute, so the serializer skips them. They read
        /// Kopf on every access and throw a NullReferenceException while Kopf is null.
        /// </summary>
        public int BestellNr => Kopf.BestellNr;
        public string AuftragsNr => Kopf.AuftragsNr;
        public DateTime? BestelltAm => Kopf.BestelltAm;
        public string LiefKurz => Kopf.LiefKurz;
    }
}
