/*
 * Builds a list of copies of minus-booking positions, in the original order, by passing each
 * position through the injected object copier. It returns null when the copier or the input is
 * null; an empty input gives an empty list.
 */
namespace Implementationen.Buchungen
{
    using System.Collections.Generic;
    using System.Linq;
    using GlobaleDefinitionen;

    public class BuchungDispoMinusPositionFabrik : IBuchungDispoMinusPositionFabrik
    {
        private readonly IObjektKopierer _ObjektKopierer;

        public BuchungDispoMinusPositionFabrik()
            : this(new ObjektKopierer())
        {
        }

        public BuchungDispoMinusPositionFabrik(IObjektKopierer objektKopierer)
        {
            _ObjektKopierer = objektKopierer;
        }

        public IList<BuchungDispoMinusPosition> ErstelleKopie(IList<BuchungDispoMinusPosition> original)
        {
            if (_ObjektKopierer == null || original == null) return null;
            return original.Select(pos => _ObjektKopierer.KopiereObjekt(pos)).ToList();
        }
    }
}
