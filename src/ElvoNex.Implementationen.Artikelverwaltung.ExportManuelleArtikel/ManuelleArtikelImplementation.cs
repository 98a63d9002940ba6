/*
 * Fetches manual articles from the data mapper as of a given date. When no date is given, it uses
 * a default of one day back.
 */
using System;
using System.Collections.Generic;
using ElvoNex.Datenzugriff;
using GlobaleDefinitionen;
using GlobaleDefinitionen.WebService;
using Implementationen;

namespace ElvoNex.Implementationen.Artikelverwaltung.ExportManuelleArtikel
{
    public class ManuelleArtikelImplementation : IManuelleArtikelService
    {
        private readonly IManuelleArtikelMapper _ManuelleArtikelMapper;

        public ManuelleArtikelImplementation() : this(DatenMapperFabrik.Erzeuge<IManuelleArtikelMapper>())
        {
        }

        public ManuelleArtikelImplementation(IManuelleArtikelMapper manuelleArtikelMapper)
        {
            _ManuelleArtikelMapper = manuelleArtikelMapper;
        }

        public IList<ManuellerArtikel> Ermittle(ServerParameter parameter, DateTime? datum)
        {
            // Without a last run, the default is the current time from DatumsBereitsteller.Jetzt
            // minus one day. For example, a run at 10:00 queries from 10:00 the previous day.
            if(!datum.HasValue)
            {
                datum = DatumsBereitsteller.Jetzt.Invoke().AddDays(-1);
            }            
            return _ManuelleArtikelMapper.Ermittle(parameter, datum);
        }
    }
}
