/*
 * Bundles the positions of one branch transfer with server parameters and the PC name.
 */
using System.Collections.Generic;

namespace GlobaleDefinitionen
{
    public class BuchungFilialverschiebung : IBuchungFilialverschiebung
    {
        public ServerParameter Parameter { get; set; }
        public string PcName { get; set; }
        public IList<BuchungFilialverschiebungPosition> Positionen { get; set; }
    }
}
