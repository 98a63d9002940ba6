/*
 * Carries the figures of one imported Standardbridge file to the dialog as a WCF data contract;
 * only properties marked DataMember are serialized, so a new figure needs the attribute too.
 */
using System.Runtime.Serialization;

namespace ElvoNex.GlobaleDefinitionen.Artikelverwaltung.Abbildungen
{
    /// <summary>Die Auswertung einer importierten Standardbridge-Datei (aus brik), wie sie der AutoBridge-Dialog zeigt.</summary>
    [DataContract]
    public class AutoBridge
    {
        [DataMember] public short Mandant { get; set; }
        [DataMember] public string Dateiname { get; set; }
        /// <summary>
        /// Import status as a byte; its values are not defined in this class.
        /// </summary>
        [DataMember] public byte BrikImportstatus { get; set; }
        [DataMember] public int AnzahlArtikel { get; set; }
        [DataMember] public int AnzahlArtikelPlusGroesse { get; set; }
        [DataMember] public int AnzahlBilder { get; set; }
        [DataMember] public int AnzahlDatensaetze { get; set; }
        [DataMember] public int AnzahlHersteller { get; set; }
        [DataMember] public int AnzahlBereitsErstellteArtikel { get; set; }
        /// <summary>
        /// Stock quantities and values are decimal, so sums keep exact fractional amounts, while
        /// the counts above and below are int.
        /// </summary>
        [DataMember] public decimal BestandEkBruttoWert { get; set; }
        [DataMember] public decimal BestandEkNettoWert { get; set; }
        [DataMember] public decimal BestandMenge { get; set; }
        [DataMember] public decimal BestandVkReduWert { get; set; }
        [DataMember] public decimal BestandVkSollWert { get; set; }
        /// <summary>
        /// These counters are int like the ones above; the class keeps no rule that they add up to
        /// AnzahlDatensaetze.
        /// </summary>
        [DataMember] public int FehlerhafteGtins { get; set; }
        [DataMember] public int FehlerhaftePositionen { get; set; }
        [DataMember] public int OhneEkBrutto { get; set; }
        [DataMember] public int OhneGroesse { get; set; }
        [DataMember] public int OhneHersteller { get; set; }
        [DataMember] public int OhneSaison { get; set; }
        [DataMember] public int OhneVkSoll { get; set; }
        [DataMember] public int OhneWg { get; set; }
    }
}
