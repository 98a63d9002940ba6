using System.Collections.Generic;

namespace GlobaleDefinitionen.Buchungen
{
    /// <summary>Storno eines Transfers: des offenen Versands oder des Empfangs.</summary>
    public interface IBuchungTransfereingangStorno : IBuchung
    {
        string PcName { get; set; }
        /// <summary>
        /// The positions of the transfer whose shipment or receipt is reversed.
        /// </summary>
        IList<BuchungTransfereingangPosition> Positionen { get; set; }
    }
}
