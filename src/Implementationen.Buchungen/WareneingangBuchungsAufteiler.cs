/*
 * Splits goods-receipt bookings into positive bookings and per-branch reversal bookings.
 * ErstelleBuchungenFuer resets both output lists and checks the input. It then collects the
 * affected branches and builds at most one plus booking per input booking from its
 * positive-quantity positions. Finally it builds one reversal booking per branch and input booking
 * from the negative-quantity positions. The steps share the private fields, which each call
 * overwrites, so results belong to the latest call only. Positions with quantity zero end up in
 * neither list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GlobaleDefinitionen.Buchungen;

namespace Implementationen.Buchungen
{
    public class WareneingangBuchungsAufteiler : IWareneingangBuchungsAufteiler
    {
        private IList<BuchungWareneingang> _Buchungen;
        /// <summary>
        /// Distinct branch keys over all positions. The minus step needs this, so it is filled
        /// first.
        /// </summary>
        private IEnumerable<int> _Filialen;
        /// <summary>
        /// The plus booking currently being filled. It is replaced for each input booking that has
        /// a positive quantity.
        /// </summary>
        private BuchungWareneingang _AktuelleWareneingangsBuchung;
        private BuchungWareneingangStorno _AktuelleWareneingangsStornoBuchung;

        /// <summary>
        /// Both output lists are replaced on every call, so read them only after
        /// ErstelleBuchungenFuer. After failed input they are empty, never null.
        /// </summary>
        public IList<BuchungWareneingang> BuchungenWareneingang { get; set; }

        public IList<BuchungWareneingangStorno> BuchungenWareneingangStorno { get; set; }

        public void ErstelleBuchungenFuer(IList<BuchungWareneingang> buchungen)
        {
            // The lists are reset before validation so that invalid input leaves empty results
            // instead of those from an earlier call.
            _InitialisiereBuchungsListen();

            if (!_Pruefe(buchungen))
            {
                return;
            }

            _TeileBuchungenAuf();
        }

        private bool _Pruefe(IList<BuchungWareneingang> buchungen)
        {
            _Buchungen = buchungen;

            // Only the first booking's Positionen are checked here, while the later steps read
            // Positionen of every booking.
            return _Buchungen != null &&
                   _Buchungen.Any() &&
                   _Buchungen.First().Positionen != null &&
                   _Buchungen.First().Positionen.Any();
        }

        private void _InitialisiereBuchungsListen()
        {
            BuchungenWareneingang = new List<BuchungWareneingang>();
            BuchungenWareneingangStorno = new List<BuchungWareneingangStorno>();
        }

        private void _TeileBuchungenAuf()
        {
            // Order matters: _Filialen must be filled before _ErmittleMinusBuchungen iterates it.
            _ErmittleListeDerBetroffenenFilialen();
            _ErmittlePlusBuchungen();
            _ErmittleMinusBuchungen();
        }

        private void _ErmittleListeDerBetroffenenFilialen()
        {
            _Filialen = new List<int>();

            foreach (var buchung in _Buchungen)
            {
                // Union keeps first-seen order without duplicates. Example: branches [3,1] then
                // [1,2] give [3,1,2].
                _Filialen = _Filialen.Union(buchung.Positionen.Select(x => x.KeyFili).Distinct()).ToList();
            }
        }

        private void _ErmittlePlusBuchungen()
        {
            foreach (var buchung in _Buchungen)
            {
                _ErzeugeWareneingangsBuchung(buchung);
            }
        }

        private void _ErzeugeWareneingangsBuchung(IBuchungWareneingang buchung)
        {
            // A booking without any positive quantity produces no plus booking at all.
            if (!buchung.Positionen.Any(x => x.Menge > 0))
                return;

            // Copies the header fields into a new booking with an empty position list, so the
            // input booking is never modified.
            _AktuelleWareneingangsBuchung = _ErzeugeLeereWareneingangsBuchung(buchung);

            foreach (var position in buchung.Positionen.Where(x => x.Menge > 0))
            {
                _FuegeWarenEingangsPositionHinzu(position);
            }

            BuchungenWareneingang.Add(_AktuelleWareneingangsBuchung);
        }

        private BuchungWareneingang _ErzeugeLeereWareneingangsBuchung(IBuchungWareneingang buchung)
        {
            return new BuchungWareneingang
            {
                Parameter = buchung.Parameter,
                Mandant = buchung.Mandant,
                Editor = buchung.Editor,
                KeyAgru = buchung.KeyAgru,
                KeyAaus = buchung.KeyAaus,
                EingangsDatum = buchung.EingangsDatum,
                LieferscheinNr = buchung.LieferscheinNr,
                RechnungsNr = buchung.RechnungsNr,
                Rechnungsdatum = buchung.Rechnungsdatum,
                DruckeEtikett = buchung.DruckeEtikett,
                DruckeKarteiKarte = buchung.DruckeKarteiKarte,
                DruckeLieferschein = buchung.DruckeLieferschein,
                DisposNichtReduzieren = buchung.DisposNichtReduzieren,
                DisposSindAbgeglichen = buchung.DisposSindAbgeglichen,
                Beig = buchung.Beig,
                Valuta = buchung.Valuta,
                UvpAktivieren = buchung.UvpAktivieren,
                RestDisposStornieren = buchung.RestDisposStornieren,
                SaisonFortSchreiben = buchung.SaisonFortSchreiben,
                Positionen = new List<BuchungWareneingangPosition>(),
                MitKundenbestellung = buchung.MitKundenbestellung
            };
        }

        private void _FuegeWarenEingangsPositionHinzu(IBuchungWareneingangPosition position)
        {
            _AktuelleWareneingangsBuchung.Positionen.Add(new BuchungWareneingangPosition
            {
                KeyFili = position.KeyFili,
                PosRef = position.PosRef,
                BestNr = position.BestNr,
                LfdNr = position.LfdNr,
                KeyFiliBst = position.KeyFiliBst,
                Menge = position.Menge,
                EkNetto = position.EkNetto,
                EkBrutto = position.EkBrutto,
                VkAkt = position.VkAkt,
                VkSoll = position.VkSoll,
                EkKosten = position.EkKosten,
                KeyDadk = position.KeyDadk,
                KeyDadp = position.KeyDadp,
                KeyVert = position.KeyVert,
                KeyAkez = position.KeyAkez,
            });
        }

        private void _ErmittleMinusBuchungen()
        {
            // Branches drive the outer loop, so reversals are grouped by branch first and input
            // order second. Example: bookings b1 and b2, both with negative positions in branches
            // 1 and 2, give (b1,1), (b2,1), (b1,2), (b2,2).
            foreach (var keyFili in _Filialen)
            {
                _ErmittleMinusMengenFuer(keyFili);
            }
        }

        private void _ErmittleMinusMengenFuer(int keyFili)
        {
            // Only bookings holding a negative quantity for this branch get a reversal, so no
            // empty reversal bookings appear.
            foreach (var buchung in _Buchungen.Where(buchung => buchung.Positionen.Any(x => x.KeyFili == keyFili && x.Menge < 0)))
            {
                _ErzeugeWareneingangsStornoBuchung(buchung, keyFili);
            }
        }

        private void _ErzeugeWareneingangsStornoBuchung(IBuchungWareneingang buchung, int keyFili)
        {
            _AktuelleWareneingangsStornoBuchung = _ErzeugeLeereWareneingangsStornoBuchung(buchung, keyFili);

            foreach (var position in buchung.Positionen.Where(x => x.KeyFili == keyFili && x.Menge < 0))
            {
                _FuegeWarenEingangsStornoPositionHinzu(position);
            }

            BuchungenWareneingangStorno.Add(_AktuelleWareneingangsStornoBuchung);
        }

        private BuchungWareneingangStorno _ErzeugeLeereWareneingangsStornoBuchung(IBuchungWareneingang buchung, int keyFili)
        {
            return new BuchungWareneingangStorno
            {
                Parameter = buchung.Parameter,
                Mandant = buchung.Mandant,
                Editor = buchung.Editor,
                KeyAgru = buchung.KeyAgru,
                KeyAaus = buchung.KeyAaus,
                KeyFili = keyFili,
                DjLieferschein = (byte)(buchung.DruckeLieferschein ? 1 : 0),
                BkorReferenz = null,
                DruckeEtikett = buchung.DruckeEtikett,
                DruckeKarteiKarte = buchung.DruckeKarteiKarte,
                DruckeLieferschein = buchung.DruckeLieferschein,
                Positionen = new List<IBuchungsPosition>()
            };
        }

        private void _FuegeWarenEingangsStornoPositionHinzu(IBuchungWareneingangPosition position)
        {
            // Reversal positions carry the quantity as a positive number, so -3 is stored as 3.
            // They are keyed by KeyWpag rather than by the branch fields.
            _AktuelleWareneingangsStornoBuchung.Positionen.Add(new BuchungWareneingangStornoPosition
            {
                Menge = Math.Abs(position.Menge),
                PosRef = position.PosRef,
                Key = position.KeyWpag
            });
        }
    }
}
