using System.Collections.Generic;

namespace GlobaleDefinitionen
{
    /// <summary>Die Korrektur der gebuchten Mengen von Lagerretouren: je Retourenposition (rvwp) die neue Menge.</summary>
    public interface IBuchungMengenKorrekturFuerLagerRetoure
    {
        List<BuchungMengenKorrekturFuerLagerRetourePosition> Positionen { get; }
    }
}
