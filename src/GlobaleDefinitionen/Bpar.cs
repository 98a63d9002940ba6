/*
 * Maps one bpar row, an article position within an order, as a serializable object. Its key types
 * differ from Bpag: bpar_lfd_nr is an int and bpar_key_aaus is a short, where Bpag uses short and
 * byte, so comparing or copying between them needs conversions.
 */
using System;
using System.Runtime.Serialization;

namespace GlobaleDefinitionen
{
    /// <summary>Eine Bestellposition eines Artikels (Tabelle bpar): Bestellung, laufende Nummer, Ausfuehrung und Liefertermin.</summary>
    [DataContract]
    public class Bpar : AbbildungBasis
    {
        [DataMember] public short bpar_mandant { get; set; }
        [DataMember] public int bpar_bestnr { get; set; }
        [DataMember] public int bpar_lfd_nr { get; set; }
        [DataMember] public int bpar_key_agru { get; set; }
        [DataMember] public short bpar_key_aaus { get; set; }
        [DataMember] public DateTime? bpar_liefzeit { get; set; }
        [DataMember] public int? bpar_fs_anzahl { get; set; }
    }
}
