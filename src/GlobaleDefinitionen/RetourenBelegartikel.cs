/*
 * Carries one return line as it appears on a return document, with supplier, branch, prices, costs
 * and publishing data flattened into one serializable row; only WeDatum is derived, as text from
 * Wareneingang.
 */
using System;
using System.Runtime.Serialization;

namespace GlobaleDefinitionen
{
    /// <summary>Eine Retourenposition (rvwp) mit Artikel, Lieferant und Filiale, wie sie auf einem Retourenbeleg steht.</summary>
    [DataContract]
    public class RetourenBelegartikel : AbbildungBasis
    {
        [DataMember] public int KeyRvwp { get; set; }
        [DataMember] public int KeyAgru { get; set; }
        [DataMember] public int KeyLief { get; set; }
        /// <summary>
        /// KeyLief is an int key, while LieferantenNr and FilialNr are decimals.
        /// </summary>
        [DataMember] public decimal LieferantenNr { get; set; }
        [DataMember] public string LiefKurz { get; set; }
        [DataMember] public bool LieferantIstVereinigung { get; set; }
        [DataMember] public short LiefAnsartRetoure { get; set; }
        [DataMember] public int KeyFili { get; set; }
        [DataMember] public decimal FilialNr { get; set; }
        [DataMember] public string Retourennummer { get; set; }
        [DataMember] public int RetourenPosNr { get; set; }
        [DataMember] public byte StatusLieferant { get; set; }
        /// <summary>
        /// Menge is a decimal, so partial quantities pass through unchanged.
        /// </summary>
        [DataMember] public decimal Menge { get; set; }
        [DataMember] public decimal EkBrutto { get; set; }
        /// <summary>
        /// Tax rates are stored as percent values per cost kind: goods, other costs and shipping
        /// each carry their own rate.
        /// </summary>
        [DataMember] public decimal MwstProzent { get; set; }
        [DataMember] public decimal KostenMwstProzent { get; set; }
        [DataMember] public decimal Versandkosten { get; set; }
        [DataMember] public decimal VersandkostenMwstProzent { get; set; }
        [DataMember] public decimal Reparatur { get; set; }
        [DataMember] public decimal Sonstiges1 { get; set; }
        [DataMember] public decimal Sonstiges2 { get; set; }
        /// <summary>
        /// The three totals are stored, not computed here; nothing in this class checks that
        /// GesamtNetto plus GesamtMwst equals GesamtBrutto.
        /// </summary>
        [DataMember] public decimal GesamtNetto { get; set; }
        [DataMember] public decimal GesamtBrutto { get; set; }
        [DataMember] public decimal GesamtMwst { get; set; }
        [DataMember] public string Bemerkung { get; set; }
        [DataMember] public string Lieferscheinnummer { get; set; }
        [DataMember] public DateTime? Wareneingang { get; set; }
        [DataMember] public DateTime? LetzteAenderung { get; set; }
        [DataMember] public string LetzterBearbeiter { get; set; }
        [DataMember] public string HausWaehrung { get; set; }
        [DataMember] public string Sprache { get; set; }
        [DataMember] public string Veroeffentlicher { get; set; }
        [DataMember] public string VerEmail { get; set; }
        [DataMember] public string VerTelefon { get; set; }
        [DataMember] public DateTime? Veroeffentlichungsdatum { get; set; }

        /// <summary>Das Wareneingangsdatum als Text des Belegs.</summary>
        public string WeDatum
        {
            // Without a value the result is an empty string, never null; with one, day and month
            // show two digits and the year four, joined by literal dots, using the current
            // culture's calendar.
            get { return Wareneingang.HasValue ? Wareneingang.Value.ToString("dd.MM.yyyy") : string.Empty; }
        }
    }
}
