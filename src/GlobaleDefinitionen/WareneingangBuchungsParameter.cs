/*
 * Plain settable properties, with no logic, that carry every input of one goods-receipt booking:
 * article, quantities, order conditions, delivery and invoice data, and the switches for printing,
 * distribution and dispo handling.
 */
using System;
using System.Collections.Generic;

namespace GlobaleDefinitionen
{
    /// <summary>Was ein Wareneingang einer Auftragsposition (BestNr, LfdNr) bucht, und wie.</summary>
    public class WareneingangBuchungsParameter
    {
        public Artikeldaten Artikel { get; set; }
        public IList<Buchungsmenge> Mengen { get; set; }
        public Bestellkonditionen Bestellkonditionen { get; set; }
        /// <summary>
        /// BestNr and LfdNr are both int here, whereas Wareneingangsdaten holds BestellNr as int
        /// but LfdNr as short.
        /// </summary>
        public int BestNr { get; set; }
        public int LfdNr { get; set; }
        public string LieferscheinNr { get; set; }
        /// <summary>
        /// Liefertermin is not nullable, so when it is never set it holds DateTime.MinValue, while
        /// Rechnungsdatum and Valuta below stay null.
        /// </summary>
        public DateTime Liefertermin { get; set; }
        public IList<Buchungsmenge> RestDispoMengen { get; set; }
        public DruckVorgabe DruckVorgabe { get; set; }
        public int BestKeyFili { get; set; }
        public bool Direktdruck { get; set; }
        public bool VerteilungDurchfuehren { get; set; }
        public int KeyVert { get; set; }
        public string RechnungsNr { get; set; }
        public DateTime? Rechnungsdatum { get; set; }
        public DateTime? Valuta { get; set; }
        public string Beig { get; set; }
        public bool DisposNichtReduzieren { get; set; }
        public bool UvpAktivieren { get; set; }
        public bool RestDisposStornieren { get; set; }
        public bool AufAktuelleSaisonAendern { get; set; }
        public bool DisposSindAbgeglichen { get; set; }
        public bool MitKundenbestellung { get; set; }
    }
}
