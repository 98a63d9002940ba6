using System.Collections.Generic;

namespace GlobaleDefinitionen
{
    /// <summary>Eingang eines Transfers in der Empfangsfiliale.</summary>
    public interface IBuchungTransfereingang : IBuchung
    {
        string PcName { get; set; }
        IList<BuchungTransfereingangPosition> Positionen { get; set; }
    }
}
