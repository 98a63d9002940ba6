using System.Collections.Generic;
using ElvoNex.Datenzugriff;
using GlobaleDefinitionen.Buchungen;

namespace GlobaleDefinitionen.Interfaces.Buchungen
{
    /// <summary>Schreibt neue EK-Konditionen (EK-Netto, Zuordnung) in die Dispo-Positionen (bpag).</summary>
    public interface IBuchungDispoEkKonditionenService
    {
        /// <summary>
        /// Supplies the IDbZugriff the implementation works with. Set it before Buche is called.
        /// </summary>
        void InitialisiereImplementation(IDbZugriff dbZugriff);

        FehlerObjekt Buche(IList<BuchungDispoEkKonditionen> buchungen);
    }
}
