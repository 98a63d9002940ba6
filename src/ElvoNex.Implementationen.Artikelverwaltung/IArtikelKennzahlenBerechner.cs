/*
 * Base calculator contract: needed option numbers and a check whether a field name is supported.
 */
using System.Collections.Generic;

namespace ElvoNex.Implementationen.Artikelverwaltung
{
    public interface IArtikelKennzahlenBerechner
    {
        IList<short> BenoetigteOptionen { get; set; }

        bool ExistiertBerechnungFuer(string feldname);
    }
}
