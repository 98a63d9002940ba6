using System.Collections.Generic;

namespace GlobaleDefinitionen.Buchungen
{
    /// <summary>Eine Verteilungsbuchung: die Wareneingangspositionen, die verteilt werden, und die ausgewaehlte Verteilung.</summary>
    public class BuchungVerteilung : IBuchung
    {
        public ServerParameter Parameter { get; set; }
        public string PcName { get; set; }
        public bool DruckeEtikett { get; set; }
        public Vert AusgewaehlteVerteilung { get; set; }
        /// <summary>
        /// This is a concrete List, and nothing initialises it, so it starts null.
        /// </summary>
        public List<BuchungVerteilungPosition> Positionen { get; set; }
    }
}
