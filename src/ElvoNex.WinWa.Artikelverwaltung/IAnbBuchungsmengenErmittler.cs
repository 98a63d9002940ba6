using System.Collections.Generic;
using GlobaleDefinitionen;

namespace ElvoNex.WinWa.Artikelverwaltung
{
    /// <summary>Teilt die Mengen einer Korrektur einer ANB-Position in Wareneingangs- und Dispo-Minus-Mengen auf.</summary>
    public interface IAnbBuchungsmengenErmittler
    {
        IList<Buchungsmenge> WareneingangsMengen { get; set; }

        IList<Buchungsmenge> DispoMinusMengen { get; set; }

        void Ermittle(AnbPosition anbPosition, IList<Buchungsmenge> buchungsmengen, WareneingangBuchungsParameter buchungsParameter);
    }
}
