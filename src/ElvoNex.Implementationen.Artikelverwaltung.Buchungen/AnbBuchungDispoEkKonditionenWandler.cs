/*
 * Groups incoming order positions into purchase-condition bookings. Each distinct combination of
 * BestellNr, KeyAgru, KeyAaus and LfdNr becomes one BuchungDispoEkKonditionen. Its Positionen hold
 * one entry per size (Groessen) entry of every position carrying that combination. Wandle first
 * stores the server parameter and positions in fields and starts a new result list, then runs the
 * grouping. The private helpers read those fields, so they depend on _UebernehmeParameter having
 * run first.
 */
using System.Collections.Generic;
using System.Linq;
using GlobaleDefinitionen;
using GlobaleDefinitionen.Buchungen;
using GlobaleDefinitionen.Extensions;

namespace ElvoNex.Implementationen.Artikelverwaltung.Buchungen
{
    public class AnbBuchungDispoEkKonditionenWandler : IAnbBuchungDispoEkKonditionenWandler
    {
        private ServerParameter _ServerParameter;
        private IList<AnbPosition> _Positionen;
        private IList<BuchungDispoEkKonditionen> _Buchungen;

        public IList<BuchungDispoEkKonditionen> Wandle(ServerParameter serverParameter, IList<AnbPosition> positionen)
        {
            _UebernehmeParameter(serverParameter, positionen);

            return _Wandle();
        }

        #region "Implementierung"

        private void _UebernehmeParameter(ServerParameter serverParameter, IList<AnbPosition> positionen)
        {
            _ServerParameter = serverParameter;
            _Positionen = positionen;
            // A new list on every call keeps bookings from an earlier call from ending up in the
            // next result.
            _Buchungen = new List<BuchungDispoEkKonditionen>();
        }

        private IList<BuchungDispoEkKonditionen> _Wandle()
        {
            // Anonymous types compare by value, so Distinct removes repeated key combinations and
            // keeps the order of first appearance. For example, keys (7,3,1,1), (7,3,1,1) and
            // (7,3,1,2) give two bookings. A null positions list makes Select throw, and an empty
            // list gives an empty result.
            var buchungsLiterals = _Positionen
                .Select(p => new {p.BestellNr, p.KeyAgru, p.KeyAaus, p.LfdNr})
                .Distinct()
                .ToList();

            buchungsLiterals.ForEach(b => _Buchungen.Add(_ErstelleFuer(b.BestellNr, b.KeyAgru, b.KeyAaus, b.LfdNr)));
            
            return _Buchungen;
        }

        private BuchungDispoEkKonditionen _ErstelleFuer(int bestellNr, int keyAgru, byte keyAaus, short lfdNr)
        {
            // The whole input is scanned again for each key combination. The combination came from
            // this same list, so at least one position always matches and First below cannot
            // throw.
            var positionenFuerBuchung = _Positionen
                .Where(p=>p.BestellNr == bestellNr && p.KeyAgru == keyAgru && p.KeyAaus == keyAaus && p.LfdNr == lfdNr)
                .ToList();
            
            // The currency comes from the first matching position only, and the other positions'
            // currencies are not compared with it.
            var buchung = new BuchungDispoEkKonditionen
                          {
                              Parameter = _ServerParameter, BestNr = bestellNr, 
                              KeyAgru = keyAgru, KeyAaus = keyAaus, LfdNr = lfdNr,
                              Waehrung = positionenFuerBuchung.First().Waehrung,
                              Positionen = _ErstellePositionen(positionenFuerBuchung)
                          };

            return buchung;
        }

        private IList<BuchungDispoEkKonditionenPosition> _ErstellePositionen(IEnumerable<AnbPosition> positionen)
        {
            var buchungsPositionen = new List<BuchungDispoEkKonditionenPosition>();
            // Each size entry becomes its own booking position, with KeyFili taken from the parent
            // position. A position with three sizes adds three entries, and one with no sizes adds
            // none.
            positionen.Each(pos => buchungsPositionen.AddRange(pos.Groessen.Select(groesse => new BuchungDispoEkKonditionenPosition
                                                                                              {
                                                                                                  KeyFili = pos.KeyFili,
                                                                                                  PosRef = groesse.PosRef,
                                                                                                  EkBrutto = groesse.EkBrutto,
                                                                                                  EkNetto = groesse.EkNetto,
                                                                                                  EkKosten = groesse.EkKosten,
                                                                                                  KeyWpag = groesse.KeyWpag,
                                                                                                  KeyAkez = groesse.KeyAkez,
                                                                                                  EkLief = groesse.EkLief,
                                                                                                  Kurs = groesse.Kurs
                                                                                              })));

            return buchungsPositionen;
        }
        #endregion Implementierung
    }
}
