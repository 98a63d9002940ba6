using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace GlobaleDefinitionen
{
    /// <summary>
    /// Eine Einkaufskondition (Tabelle akek) eines Lieferanten: Rabatt in Prozent, je Rabattart akek_key_raba
    /// (1 Auftragsrabatt, 2 Artikelrabatt, 15 Konditionsgruppe, ...), wahlweise fuer Filiale, Artikel, Bestellung,
    /// Saison, Warengruppe, Bestelleigenschaft und Zeitraum. KeyAkez: die Zuordnungen (akez), zu denen sie gehoert.
    /// </summary>
    [DataContract]
    public class Akek : AbbildungBasis
    {
        public Akek()
        {
            KeyAkez = new List<int>();
        }

        [DataMember] public short akek_mandant { get; set; }
        [DataMember] public int akek_key_akek { get; set; }
        [DataMember] public int akek_key_lief { get; set; }
        [DataMember] public int? akek_key_fili { get; set; }
        [DataMember] public int? akek_key_agru { get; set; }
        [DataMember] public int? akek_bestnr { get; set; }
        [DataMember] public int akek_key_raba { get; set; }
        [DataMember] public int akek_lfdnr { get; set; }
        [DataMember] public decimal akek_rabatt { get; set; }
        [DataMember] public bool akek_aktiv { get; set; }
        [DataMember] public bool akek_additiv { get; set; }
        [DataMember] public bool akek_anfang { get; set; }
        [DataMember] public bool akek_buchungsrabatt { get; set; }
        [DataMember] public string akek_beig { get; set; }
        [DataMember] public short? akek_key_sais { get; set; }
        [DataMember] public string akek_warengrp { get; set; }
        [DataMember] public DateTime? akek_datum_von { get; set; }
        [DataMember] public DateTime? akek_datum_bis { get; set; }
        [DataMember] public short akek_editor { get; set; }
        [DataMember] public DateTime? akek_editdat { get; set; }
        [DataMember] public short akek_anlageeditor { get; set; }
        [DataMember] public DateTime? akek_anlagedatum { get; set; }
        [DataMember] public DateTime? akek_deldat { get; set; }

        /// <summary>Die Zuordnungen (akez_key_akez), zu denen die Kondition gehoert; keine Spalte.</summary>
        [DataMember] public List<int> KeyAkez { get; set; }

        /// <summary>Bezeichnung der Rabattart fuer die Anzeige; keine Spalte.</summary>
        [DataMember] public string RabattArt { get; set; }

        /// <summary>Die Rabattart als Zahl (wie akek_key_raba); keine Spalte.</summary>
        [DataMember] public int RabattArtNr { get; set; }

        public override string Key
        {
            get { return akek_key_akek.ToString(System.Globalization.CultureInfo.InvariantCulture); }
        }
    }
}
