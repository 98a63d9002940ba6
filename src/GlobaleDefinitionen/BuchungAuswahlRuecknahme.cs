/*
 * Carries, as a data contract, the return of one selection article to branch stock: article
 * version and size, quantity, VkAkt and VkIst, Wetter, sale and edit dates, person, customer,
 * currency, reference and cancel flag, the selection position (Awal*), a second bon position and
 * the Beleg data.
 */
using System;
using System.Runtime.Serialization;

namespace GlobaleDefinitionen
{
    /// <summary>Die Ruecknahme eines Artikels einer Auswahl in den Bestand der Filiale; Awal* nennt die Auswahlposition.</summary>
    [DataContract]
    public class BuchungAuswahlRuecknahme
    {
        /// <summary>
        /// Unlike Parameter in BuchungVerkauf, this Parameter is a DataMember, so it is serialized
        /// with the object.
        /// </summary>
        [DataMember] public ServerParameter Parameter { get; set; }
        [DataMember] public int KeyAgru { get; set; }
        [DataMember] public byte KeyAaus { get; set; }
        [DataMember] public byte PosRef { get; set; }
        [DataMember] public int Menge { get; set; }
        [DataMember] public decimal VkAkt { get; set; }
        [DataMember] public decimal VkIst { get; set; }
        [DataMember] public string Wetter { get; set; }
        [DataMember] public DateTime VkDatum { get; set; }
        [DataMember] public int KeyPers { get; set; }
        [DataMember] public int KeyKund { get; set; }
        [DataMember] public DateTime EditDat { get; set; }
        [DataMember] public string Waehrung { get; set; }
        [DataMember] public string Referenz { get; set; }
        [DataMember] public bool IstStorniert { get; set; }
        /// <summary>
        /// The Awal group and the group from KeyFili to BonPos have the same five types, so one bon
        /// position can be copied field for field into either group.
        /// </summary>
        [DataMember] public int AwalKeyFili { get; set; }
        [DataMember] public byte AwalKasse { get; set; }
        [DataMember] public int AwalKeyKast { get; set; }
        [DataMember] public int AwalBonNr { get; set; }
        [DataMember] public int AwalBonPos { get; set; }
        [DataMember] public int KeyFili { get; set; }
        [DataMember] public byte Kasse { get; set; }
        [DataMember] public int KeyKast { get; set; }
        [DataMember] public int BonNr { get; set; }
        [DataMember] public int BonPos { get; set; }
        [DataMember] public int KeyBlgk { get; set; }
        [DataMember] public string BelegNummer { get; set; }
        [DataMember] public bool IstFuerBeleg { get; set; }
    }
}
