using System.Collections.Generic;
using GlobaleDefinitionen;

// ReSharper disable once CheckNamespace
namespace ElvoNex.Implementationen.Artikelverwaltung.Buchungen
{
    /// <summary>
    /// Definition des Parameters für die Generelle Ermittlung der <see cref="BuchungDruckPosition">Druckpositionen</see>
    /// </summary>
    public interface IBuchungDruckPositionsErmittler
    {
        /// <summary>
        /// Collects print positions whose quantities come from dispo data for the given Agru and
        /// Aaus keys.
        /// </summary>
        IList<BuchungDruckPosition> ErmittleMengenFuerDispos(ServerParameter parameter, int keyAgru, byte keyAaus);
        /// <summary>
        /// Same selection, with quantities taken from stock levels instead.
        /// </summary>
        IList<BuchungDruckPosition> ErmittleMengenFuerBestaende(ServerParameter parameter, int keyAgru, byte keyAaus);
    }
}
