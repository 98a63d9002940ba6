/*
 * Request to reverse goods receipts of one article variant in one branch; Positionen is typed by
 * IBuchungsPosition, so any implementing position type, such as BuchungWareneingangStornoPosition,
 * can be listed.
 */
using System.Collections.Generic;

namespace GlobaleDefinitionen.Buchungen
{
    /// <summary>Storno von Wareneingaengen eines Artikels in einer Filiale.</summary>
    public class BuchungWareneingangStorno : IBuchung
    {
        public ServerParameter Parameter { get; set; }
        public short Mandant { get; set; }
        public int Editor { get; set; }
        public int KeyAgru { get; set; }
        public byte KeyAaus { get; set; }
        public int KeyFili { get; set; }
        public byte DjLieferschein { get; set; }
        public string BkorReferenz { get; set; }
        public bool DruckeEtikett { get; set; }
        public bool DruckeKarteiKarte { get; set; }
        public bool DruckeLieferschein { get; set; }
        /// <summary>
        /// Not initialised here, so the list stays null until assigned.
        /// </summary>
        public IList<IBuchungsPosition> Positionen { get; set; }
    }
}
