/*
 * Holds one receipt position as a data contract: bon coordinates, article keys and size, prices in
 * booking and home currency, discount, VAT, rounding, bonus values, the selection position (Awal*)
 * and status fields. Most article and selection fields are nullable, so a position that is not an
 * article can leave them null.
 */
using System;
using System.Runtime.Serialization;

namespace GlobaleDefinitionen
{
    /// <summary>Eine Kassenbonposition, die gebucht wird: die Position (kabp) und, fuer Artikel, der Abgang aus dem Bestand der Filiale.</summary>
    [DataContract]
    public class BuchungKassenBonPositionen : IBuchung
    {
        /// <summary>
        /// Parameter is not a DataMember, so data contract serialization leaves it out and a
        /// deserialized instance holds null here.
        /// </summary>
        public ServerParameter Parameter { get; set; }
        [DataMember] public int KeyFili { get; set; }
        [DataMember] public byte Kasse { get; set; }
        [DataMember] public int KeyKast { get; set; }
        [DataMember] public int BonNr { get; set; }
        [DataMember] public int BonPos { get; set; }
        [DataMember] public int KeyPers { get; set; }
        [DataMember] public string Bezeichnung { get; set; }
        [DataMember] public byte? PosArt { get; set; }
        [DataMember] public string Warengrp { get; set; }
        [DataMember] public string ArtikelNr { get; set; }
        [DataMember] public int? KeyAgru { get; set; }
        [DataMember] public byte? KeyAaus { get; set; }
        [DataMember] public byte? PosRef { get; set; }
        [DataMember] public string Groesse { get; set; }
        [DataMember] public int? Menge { get; set; }
        [DataMember] public decimal VkSoll { get; set; }
        [DataMember] public decimal VkAkt { get; set; }
        [DataMember] public string Rabatt { get; set; }
        [DataMember] public decimal? MwSt { get; set; }
        [DataMember] public decimal Gesamt { get; set; }
        [DataMember] public string Reduzierungsgrund { get; set; }
        [DataMember] public string Reklamationsgrund { get; set; }
        [DataMember] public bool? Set { get; set; }
        [DataMember] public string Eingabe { get; set; }
        [DataMember] public byte Status { get; set; }
        [DataMember] public short? Fehler { get; set; }
        [DataMember] public decimal RabattBetrag { get; set; }
        [DataMember] public decimal MwStBetrag { get; set; }
        [DataMember] public DateTime? DatumBis { get; set; }
        [DataMember] public string Memo1 { get; set; }
        [DataMember] public string Memo2 { get; set; }
        /// <summary>
        /// Editdat is not nullable and defaults to DateTime.MinValue, which lies below
        /// DatumsHelper.MinDateTime, so an unset value is out of range for a SQL Server datetime
        /// column.
        /// </summary>
        [DataMember] public DateTime Editdat { get; set; }
        [DataMember] public decimal VkAktHauswaer { get; set; }
        [DataMember] public decimal VkSollHauswaer { get; set; }
        [DataMember] public string Referenz { get; set; }
        /// <summary>
        /// Unlike the int and byte Awal fields of BuchungAuswahlRuecknahme, these are nullable, so
        /// a position may carry no selection reference at all.
        /// </summary>
        [DataMember] public int? AwalKeyFili { get; set; }
        [DataMember] public byte? AwalKasse { get; set; }
        [DataMember] public int? AwalKeyKast { get; set; }
        [DataMember] public int? AwalBonNr { get; set; }
        [DataMember] public int? AwalBonPos { get; set; }
        [DataMember] public decimal? AgruPraemienWert { get; set; }
        [DataMember] public string AgruPraemien { get; set; }
        [DataMember] public bool PraemienBerechnet { get; set; }
        [DataMember] public decimal VkIst { get; set; }
        [DataMember] public decimal VkIstHauswaer { get; set; }
        [DataMember] public decimal Rundung { get; set; }
        [DataMember] public decimal RundungMwst { get; set; }
        [DataMember] public decimal VkIstGesamt { get; set; }
        [DataMember] public decimal MwstGesamt { get; set; }
        [DataMember] public decimal VkVkSoll { get; set; }
        [DataMember] public bool Direktbuchung { get; set; }
        [DataMember] public byte Zugabe { get; set; }
        [DataMember] public int TbstWas { get; set; }
        [DataMember] public int TbstWo { get; set; }
        [DataMember] public bool HatErsatz { get; set; }
        [DataMember] public string Retourennummer { get; set; }
    }
}
