/*
 * Plain settable properties, with no logic, that describe one prepared goods receipt with its
 * booking and remaining dispo quantities, conditions and delivery data.
 */
using System;
using System.Collections.Generic;

namespace GlobaleDefinitionen
{
    /// <summary>Ein Wareneingang einer Auftragsposition (BestellNr, LfdNr), vorbereitet aus einer ANB-Position.</summary>
    public class Wareneingangsdaten
    {
        public Artikeldaten Artikel { get; set; }
        public IList<Buchungsmenge> Buchungsmengen { get; set; }
        public IList<Buchungsmenge> RestDispoMengen { get; set; }
        public Bestellkonditionen Bestellkonditionen { get; set; }
        public int BestellNr { get; set; }
        /// <summary>
        /// LfdNr is short here but int in WareneingangBuchungsParameter, so copying there widens it
        /// and copying back needs a cast.
        /// </summary>
        public short LfdNr { get; set; }
        public string LieferscheinNr { get; set; }
        public DateTime Liefertermin { get; set; }
        public string Beig { get; set; }
        public string PositionsId { get; set; }
        public bool MitKundenbestellung { get; set; }
    }
}
