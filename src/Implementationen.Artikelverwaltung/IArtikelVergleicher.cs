/*
 * Contract for comparing edited article data with its stored base data, variant and attributes,
 * returning the changed fields.
 */
using System.Collections.Generic;
using ElvoNex.GlobaleDefinitionen.Artikelverwaltung;
using GlobaleDefinitionen;

namespace Implementationen.Artikelverwaltung
{
    public interface IArtikelVergleicher
    {
        IList<Aenderung> Vergleiche(Artikeldaten artikel, Agru grunddaten, Aaus ausfuehrung, Attr attribute);
    }
}
