/*
 * Data record for one Furnituren sale or return, carrying article, quantity, prices, register and
 * receipt position, customer and bonus fields for the booking.
 */
using System;
using System.Runtime.Serialization;

namespace GlobaleDefinitionen.Buchungen
{
    /// <summary>Ein Verkauf von Furnituren (Artikel ohne Ausfuehrung und Groesse: aaus und pos_ref 255); eine Ruecknahme mit negativer Menge.</summary>
    [DataContract]
    public class BuchungVerkaufFurnituren : IBuchung
    {
        /// <summary>
        /// Parameter has no DataMember attribute, so DataContractSerializer does not transfer it,
        /// unlike every other property of this class.
        /// </summary>
        public ServerParameter Parameter { get; set; }
        /// <summary>
        /// KeyAgru and Menge are nullable, so an unset article or quantity stays distinguishable
        /// from 0.
        /// </summary>
        [DataMember] public int? KeyAgru { get; set; }
        [DataMember] public int KeyFili { get; set; }
        [DataMember] public int? Menge { get; set; }
        [DataMember] public decimal VkAkt { get; set; }
        [DataMember] public decimal VkIst { get; set; }
        [DataMember] public string Wetter { get; set; }
        [DataMember] public DateTime Buchungsdatum { get; set; }
        [DataMember] public int KeyPers { get; set; }
        [DataMember] public int KeyKund { get; set; }
        [DataMember] public string Referenz { get; set; }
        [DataMember] public string Reduzierungsgrund { get; set; }
        [DataMember] public byte Kasse { get; set; }
        [DataMember] public int KeyKast { get; set; }
        [DataMember] public int BonNr { get; set; }
        [DataMember] public int BonPos { get; set; }
        [DataMember] public decimal? AgruPraemienWert { get; set; }
        [DataMember] public string AgruPraemien { get; set; }
        [DataMember] public bool PraemienStatus { get; set; }
    }
}
