/*
 * Bundles the positions of one transfer booking with server parameters and the PC name.
 */
using System.Collections.Generic;

namespace GlobaleDefinitionen
{
    public class BuchungTransfereingang : IBuchungTransfereingang
    {
        public ServerParameter Parameter { get; set; }
        public string PcName { get; set; }
        public IList<BuchungTransfereingangPosition> Positionen { get; set; }
    }
}
