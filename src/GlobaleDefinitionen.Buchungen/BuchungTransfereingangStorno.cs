/*
 * Plain settable implementation of IBuchungTransfereingangStorno, with no DataContract attributes
 * and no default list for Positionen.
 */
using System.Collections.Generic;

namespace GlobaleDefinitionen.Buchungen
{
    public class BuchungTransfereingangStorno : IBuchungTransfereingangStorno
    {
        public ServerParameter Parameter { get; set; }
        public string PcName { get; set; }
        public IList<BuchungTransfereingangPosition> Positionen { get; set; }
    }
}
