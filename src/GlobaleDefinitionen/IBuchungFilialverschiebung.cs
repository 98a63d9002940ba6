using System.Collections.Generic;

namespace GlobaleDefinitionen
{
    /// <summary>Direkte Verschiebung von Ware zwischen Filialen, ohne Transferkonto.</summary>
    public interface IBuchungFilialverschiebung : IBuchung
    {
        string PcName { get; set; }
        IList<BuchungFilialverschiebungPosition> Positionen { get; set; }
    }
}
