/*
 * Plain implementation of IBuchungWareneingang for one goods-receipt booking of one article
 * variant, without serialization attributes: header data, document numbers, print flags, option
 * switches and the positions.
 */
using System;
using System.Collections.Generic;

namespace GlobaleDefinitionen.Buchungen
{
    public class BuchungWareneingang : IBuchungWareneingang
    {
        public ServerParameter Parameter { get; set; }
        public short Mandant { get; set; }
        public int Editor { get; set; }
        public int KeyAgru { get; set; }
        public byte KeyAaus { get; set; }
        public DateTime EingangsDatum { get; set; }
        public string LieferscheinNr { get; set; }
        public string RechnungsNr { get; set; }
        public DateTime? Rechnungsdatum { get; set; }
        public bool DruckeEtikett { get; set; }
        public bool DruckeKarteiKarte { get; set; }
        public bool DruckeLieferschein { get; set; }
        public bool DisposNichtReduzieren { get; set; }
        public bool DisposSindAbgeglichen { get; set; }
        public string Beig { get; set; }
        public DateTime? Valuta { get; set; }
        public bool UvpAktivieren { get; set; }
        public bool RestDisposStornieren { get; set; }
        public bool SaisonFortSchreiben { get; set; }
        public bool MitKundenbestellung { get; set; }
        /// <summary>
        /// Positionen is not initialised here, so it stays null until a list is assigned; code that
        /// iterates it needs one set first.
        /// </summary>
        public IList<BuchungWareneingangPosition> Positionen { get; set; }
    }
}
