/*
 * Maps one row of table diku for data contract transfer, each property named after its column.
 * Mandant exposes diku_mandant under a plain name, and Key overrides the base key with
 * diku_key_diku as text.
 */
using System;
using System.Runtime.Serialization;

namespace GlobaleDefinitionen
{
    /// <summary>Die Zuordnung einer Menge einer offenen Dispo (Auftrag, Position, Filiale, Groesse) zu einem Kunden (Tabelle diku).</summary>
    [DataContract]
    public class Diku : AbbildungBasis
    {
        [DataMember] public short diku_mandant { get; set; }
        [DataMember] public int diku_key_diku { get; set; }
        [DataMember] public int diku_bestnr { get; set; }
        [DataMember] public short diku_lfdnr { get; set; }
        [DataMember] public int diku_key_fili { get; set; }
        [DataMember] public byte diku_pos_ref { get; set; }
        [DataMember] public int diku_key_agru { get; set; }
        [DataMember] public byte diku_key_aaus { get; set; }
        [DataMember] public int diku_key_kund { get; set; }
        [DataMember] public short diku_ansart { get; set; }
        [DataMember] public int diku_key_kdap { get; set; }
        [DataMember] public int diku_menge { get; set; }
        [DataMember] public string diku_bemerkung { get; set; }
        [DataMember] public DateTime diku_anlagedatum { get; set; }
        [DataMember] public short diku_editor { get; set; }

        public short Mandant
        {
            get { return diku_mandant; }
            set { diku_mandant = value; }
        }

        public override string Key
        {
            // The key is the decimal text of the integer, e.g. 4711 gives "4711"; no other column
            // affects it.
            get { return diku_key_diku.ToString(); }
        }
    }
}
