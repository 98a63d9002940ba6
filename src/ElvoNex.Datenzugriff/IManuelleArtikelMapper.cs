using System;
using System.Collections.Generic;
using GlobaleDefinitionen;
using GlobaleDefinitionen.WebService;

namespace ElvoNex.Datenzugriff
{
    public interface IManuelleArtikelMapper
    {
        /// <summary>Die seit dem Datum manuell (nicht per EDI) angelegten Artikel, je Ausfuehrung.</summary>
        IList<ManuellerArtikel> Ermittle(ServerParameter serverParameter, DateTime? datum);
    }
}
