/*
 * Extends the mpap position row with joined article, variant, size and marketplace columns.
 * Because it inherits every mpap field, one object carries both the stored position and the values
 * shown in the list.
 */
using System.Runtime.Serialization;

namespace GlobaleDefinitionen
{
    /// <summary>Eine Position einer Marktplatzpreis-Aktion mit den Artikel- und Marktplatzdaten der Liste (MppaListenDefinitionen).</summary>
    [DataContract]
    public class MpaPreismodulArtikel : Mpap
    {
        [DataMember] public string agru_anr { get; set; }
        [DataMember] public string agru_warengrp { get; set; }
        [DataMember] public string agru_limod { get; set; }
        [DataMember] public string aaus_farbe { get; set; }
        [DataMember] public string aaus_bild_name { get; set; }
        [DataMember] public string grps_groesse { get; set; }
        [DataMember] public string mapl_bezeichnung { get; set; }
    }
}
