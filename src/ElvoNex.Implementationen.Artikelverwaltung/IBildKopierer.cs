/*
 * Declares copying images for export items of type T, given a last run time that may be null and a
 * transfer path.
 */
using System;
using System.Collections.Generic;
using ElvoNex.GlobaleDefinitionen.Artikelverwaltung.Interfaces;
using GlobaleDefinitionen;

namespace ElvoNex.Implementationen.Artikelverwaltung
{
    public interface IBildKopierer<T> where T : IExportArtikelFuerBildKopierer
    {
        void KopiereBilderFuer(ServerParameter serverParameter, IList<T> exportDaten, DateTime? letzteausfuehrung, string transferPfad);
    }
}
