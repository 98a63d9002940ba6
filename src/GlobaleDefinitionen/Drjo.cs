using System.Runtime.Serialization;

namespace GlobaleDefinitionen
{
    /// <summary>
    /// Eine Zeile eines Druckjobs (Tabelle drjo), die der Druckclient liest: Art E (Etiketten, drjo_menge Stueck einer Groesse
    /// fuer eine Filiale), K (Karteikarte des Artikels) oder L (Lieferschein einer Filiale). Zeilen mit derselben
    /// drjo_jobnr bilden einen Druckjob.
    /// </summary>
    [DataContract]
    public class Drjo : AbbildungBasis
    {
        [DataMember] public short drjo_mandant { get; set; }
        [DataMember] public int drjo_key_drjo { get; set; }
        [DataMember] public int drjo_jobnr { get; set; }
        [DataMember] public string drjo_userid { get; set; }
        [DataMember] public short drjo_drucktyp { get; set; }
        [DataMember] public string drjo_art { get; set; }
        [DataMember] public string drjo_etikettentyp { get; set; }
        [DataMember] public int drjo_key_agru { get; set; }
        [DataMember] public short drjo_key_aaus { get; set; }
        [DataMember] public int drjo_key_fili { get; set; }
        [DataMember] public short drjo_pos_ref { get; set; }
        [DataMember] public decimal drjo_menge { get; set; }
    }
}
