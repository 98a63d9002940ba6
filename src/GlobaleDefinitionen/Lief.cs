/*
 * Maps one supplier row for serialization and exposes it through the base type's overrides: Key
 * returns the supplier number as invariant text, and Bezeichnung returns the short name.
 */
using System;
using System.Runtime.Serialization;

namespace GlobaleDefinitionen
{
    /// <summary>Ein Lieferant oder Hersteller (Tabelle lief).</summary>
    [DataContract]
    public class Lief : AbbildungBasis
    {
        [DataMember] public short lief_mandant { get; set; }
        [DataMember] public int lief_key_lief { get; set; }
        [DataMember] public decimal lief_lief { get; set; }
        [DataMember] public string lief_kurz { get; set; }
        [DataMember] public string lief_ilnummer { get; set; }
        [DataMember] public string lief_land { get; set; }
        [DataMember] public string lief_spr { get; set; }
        [DataMember] public string lief_waer { get; set; }
        [DataMember] public short lief_editor { get; set; }
        /// <summary>
        /// A nullable edit date, which is null when it was never set.
        /// </summary>
        [DataMember] public DateTime? lief_editdat { get; set; }
        [DataMember] public bool lief_retouren_filialweise { get; set; }
        [DataMember] public short lief_ansart_retoure { get; set; }
        [DataMember] public bool lief_ist_vereinigung { get; set; }
        /// <summary>
        /// adre_email carries the adre prefix, not lief, yet travels inside the supplier object.
        /// </summary>
        [DataMember] public string adre_email { get; set; }

        /// <summary>
        /// Formats lief_lief with the invariant culture, so 1234.5 gives "1234.5" on every machine,
        /// where a German culture would give "1234,5"; the decimal's scale is kept, so 1234.50
        /// gives "1234.50".
        /// </summary>
        public override string Key
        {
            get { return lief_lief.ToString(System.Globalization.CultureInfo.InvariantCulture); }
        }

        public override string Bezeichnung
        {
            get { return lief_kurz; }
        }
    }
}
