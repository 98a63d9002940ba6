/*
 * Builds BuchungDispoMinus objects for the reconcilers. ErstelleKopie returns null for null input;
 * otherwise it copies a booking through the IObjektKopierer and replaces its Positionen with the
 * list the position factory builds from the original's positions. ErstelleNeueDispoMinusPosition
 * creates a position from the given values.
 */
using GlobaleDefinitionen;

namespace Implementationen.Buchungen
{
	public class BuchungDispoMinusFabrik : IBuchungDispoMinusFabrik
	{
		private readonly IObjektKopierer _ObjektKopierer;

		public IBuchungDispoMinusPositionFabrik BuchungDispoMinusPositionFabrik { get; set; }

		public BuchungDispoMinusFabrik() : this(new ObjektKopierer())
		{
		}

		public BuchungDispoMinusFabrik(IObjektKopierer objektKopierer)
		{
			_ObjektKopierer = objektKopierer;
			// The default position factory uses the same copier; assigning the public property
			// changes how positions are copied.
			BuchungDispoMinusPositionFabrik = new BuchungDispoMinusPositionFabrik(_ObjektKopierer);
		}

		public BuchungDispoMinus ErstelleKopie(BuchungDispoMinus original)
		{
			if (original == null)
			{
				return null;
			}
			var kopie = _ObjektKopierer.KopiereObjekt(original);
			kopie.Positionen = BuchungDispoMinusPositionFabrik.ErstelleKopie(original.Positionen);
			return kopie;
		}

		public BuchungDispoMinusPosition ErstelleNeueDispoMinusPosition(byte posRef, int menge, int bestellnummer, int laufendeNummer, string referenz)
		{
			return new BuchungDispoMinusPosition()
			{
				PosRef = posRef,
				Menge = menge,
				Bestellnummer = bestellnummer,
				LaufendeNummer = laufendeNummer,
				Referenz = referenz
			};
		}
	}
}
