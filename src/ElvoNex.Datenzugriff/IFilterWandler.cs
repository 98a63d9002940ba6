using System.Collections.Generic;
using GlobaleDefinitionen;

namespace ElvoNex.Datenzugriff
{
    /// <summary>Wandelt Filterkriterien in eine SQL-Bedingung (WhereStatement).</summary>
    public interface IFilterWandler
    {
        /// <summary>false, wenn die Kriterien nicht gewandelt werden konnten.</summary>
        bool Wandle(IList<Filterkriterium> filter);

        string WhereStatement { get; }
    }
}
