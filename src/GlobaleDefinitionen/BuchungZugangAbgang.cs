/*
 * Describes a stock entry or removal of one article version in one branch: Buchart, date, reason,
 * Bridge, print flags, DjLieferschein and the quantities per size, in classes without data
 * contract attributes.
 */
using System;
using System.Collections.Generic;

namespace GlobaleDefinitionen
{
    /// <summary>Eine Zugangs-/Abgangsbuchung eines Artikels in einer Filiale.</summary>
    public class BuchungZugangAbgang
    {
        public bool Bridge { get; set; }
        public byte Buchart { get; set; }
        public DateTime Buchdatum { get; set; }
        public string Buchgrund { get; set; }
        public bool DruckeEtikett { get; set; }
        public bool DruckeKarteiKarte { get; set; }
        public bool DruckeLieferschein { get; set; }
        public byte KeyAaus { get; set; }
        public int KeyAgru { get; set; }
        public int KeyFili { get; set; }
        /// <summary>
        /// Positionen has no initializer, so it stays null until a caller assigns a list.
        /// </summary>
        public List<BuchungZugangAbgangPosition> Positionen { get; set; }
        public ServerParameter Parameter { get; set; }
        public int DjLieferschein { get; set; }
    }

    /// <summary>Eine Position (Groesse) einer <see cref="BuchungZugangAbgang"/>.</summary>
    public class BuchungZugangAbgangPosition
    {
        public int Menge { get; set; }
        public byte PosRef { get; set; }
    }
}
