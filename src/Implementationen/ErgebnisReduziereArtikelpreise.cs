/*
 * Result holder whose Buchungsfehler starts as an empty FehlerObjekt, so it is not null unless a
 * caller sets it so.
 */
using GlobaleDefinitionen;

namespace Implementationen
{
    public class ErgebnisReduziereArtikelpreise
    {
        public ErgebnisReduziereArtikelpreise()
        {
            Buchungsfehler = new FehlerObjekt();
        }

        public FehlerObjekt Buchungsfehler { get; set; }
    }
}
