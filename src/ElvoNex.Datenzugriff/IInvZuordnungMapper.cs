/*
 * Maps invoice positions. HoleRechnungsMitWareneingangspositionen returns nothing, so a caller
 * reads Ergebnis after calling it.
 */
using System.Collections.Generic;
using GlobaleDefinitionen;

namespace ElvoNex.Datenzugriff
{
    public interface IInvZuordnungMapper : IDatenMapper<InvRechnungsposition>
    {
        /// <summary>Das Ergebnis des letzten HoleRechnungsMitWareneingangspositionen.</summary>
        InvPositionenUndWareneingang Ergebnis { get; }

        void HoleRechnungsMitWareneingangspositionen(ServerParameter serverParameter, IList<Filterkriterium> filterkriterien);
    }
}
