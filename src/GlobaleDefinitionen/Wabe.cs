using System;
using System.Runtime.Serialization;

namespace GlobaleDefinitionen
{
    /// <summary>
    /// Eine Warenbewegung (Tabelle wabe) einer Buchung: Menge einer Groesse von einer Filiale an eine andere, je Rechner
    /// (wabe_pcname) gesammelt; wabe_referenz ist ihr Schluessel.
    /// </summary>
    [DataContract]
    public class Wabe : AbbildungBasis
    {
        [DataMember] public string wabe_referenz { get; set; }
        [DataMember] public string wabe_pcname { get; set; }
        [DataMember] public int wabe_von_key_fili { get; set; }
        [DataMember] public int wabe_an_key_fili { get; set; }
        [DataMember] public int wabe_key_agru { get; set; }
        [DataMember] public byte wabe_key_aaus { get; set; }
        [DataMember] public byte wabe_pos_ref { get; set; }
        [DataMember] public int wabe_bkor_nummer { get; set; }
        [DataMember] public int wabe_bebw_nummer { get; set; }
        [DataMember] public decimal wabe_menge { get; set; }
        [DataMember] public DateTime wabe_budat { get; set; }
        [DataMember] public int wabe_key_pers { get; set; }
        [DataMember] public bool wabe_buchung_ok { get; set; }
    }
}
