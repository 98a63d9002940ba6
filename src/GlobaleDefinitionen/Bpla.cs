/*
 * Maps one bpla row, which stores the supplier's own order reference for an order position at one
 * branch and size. Its key fields match those of Bpag name for name, including the byte types of
 * key_aaus and pos_ref.
 */
using System.Runtime.Serialization;

namespace GlobaleDefinitionen
{
    /// <summary>Die Auftragsnummer des Lieferanten zu einer Bestellposition je Filiale und Groesse (Tabelle bpla).</summary>
    [DataContract]
    public class Bpla : AbbildungBasis
    {
        [DataMember] public short bpla_mandant { get; set; }
        [DataMember] public int bpla_bestnr { get; set; }
        [DataMember] public int bpla_lfd_nr { get; set; }
        [DataMember] public int bpla_key_agru { get; set; }
        [DataMember] public byte bpla_key_aaus { get; set; }
        [DataMember] public int bpla_key_fili { get; set; }
        [DataMember] public byte bpla_pos_ref { get; set; }
        [DataMember] public string bpla_auftragsnr_lieferant { get; set; }
    }
}
