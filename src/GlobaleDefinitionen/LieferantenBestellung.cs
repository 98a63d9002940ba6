/*
 * Carries a supplier order's header fields together with the supplier's EDI and mail-account keys
 * as a serializable DataContract. It exposes the order number as Key and the order reference as
 * Bezeichnung.
 */
using System;
using System.Runtime.Serialization;

namespace GlobaleDefinitionen
{
    /// <summary>Ein Auftrag an einen Lieferanten (bkop) mit den EDI- und Mailangaben seines Lieferanten (lief).</summary>
    [DataContract]
    public class LieferantenBestellung : AbbildungBasis
    {
        [DataMember] public int bkop_bestnr { get; set; }
        [DataMember] public int bkop_key_lief { get; set; }
        [DataMember] public string bkop_Auftragsnr { get; set; }
        /// <summary>
        /// The EDI and account fields are nullable, so null stands for no value and is distinct
        /// from 0.
        /// </summary>
        [DataMember] public short? bkop_art_edi { get; set; }
        [DataMember] public bool lief_edi_abrufart { get; set; }
        [DataMember] public int? lief_edem_empf { get; set; }
        [DataMember] public int? lief_key_mkto_abruf { get; set; }
        [DataMember] public int? lief_key_mkto_versand { get; set; }
        [DataMember] public short bkop_key_saison { get; set; }
        [DataMember] public string bkop_beig { get; set; }
        [DataMember] public short bkop_statusbest { get; set; }
        [DataMember] public DateTime? bkop_bestellt { get; set; }
        /// <summary>
        /// The supplier as a plain string, alongside the key bkop_key_lief.
        /// </summary>
        [DataMember] public string Lieferant { get; set; }

        /// <summary>
        /// Returns the order number bkop_bestnr as invariant text; for example, 4711 gives "4711".
        /// </summary>
        public override string Key
        {
            get { return bkop_bestnr.ToString(System.Globalization.CultureInfo.InvariantCulture); }
        }

        /// <summary>
        /// Returns bkop_Auftragsnr, which is null when unset.
        /// </summary>
        public override string Bezeichnung
        {
            get { return bkop_Auftragsnr; }
        }
    }
}
