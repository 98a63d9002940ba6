/*
 * Builds one distribution booking from the goods-receipt bookings in the booking parameters and
 * passes it to the injected service to apply. InitialisiereService must run first;
 * FuehreVerteilungDurch then checks its inputs, resets the run state, and derives four sets of
 * search criteria from the receipt positions. One service call loads four categories of ANB
 * positions, which are filtered and then matched against every receipt position with positive
 * quantity. Each match becomes a distribution position, deduplicated by its key combination. All
 * run state sits in instance fields that each call overwrites, so concurrent calls on one instance
 * would interfere.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using ElvoNex;
using GlobaleDefinitionen;
using GlobaleDefinitionen.Buchungen;

namespace Implementationen
{
    public class AnbErstverteilungDurchfuehrer : IAnbErstverteilungDurchfuehrer
    {
        /// <summary>
        /// Set only by InitialisiereService; every run needs it and fails in _Initialisiere while
        /// it is null.
        /// </summary>
        private IAnbPositionService _Service;
        private ServerParameter _ServerParameter;
        private AnbBuchungsParameter _Buchungsparameter;
        /// <summary>
        /// The booking being built for the current run; matchers append to its Positionen and
        /// _VerteilungAnwenden sends it to the service.
        /// </summary>
        private BuchungVerteilung _BuchungVerteilung;
        /// <summary>
        /// The four loaded ANB lists are each read by exactly one matcher: with order by the dispo
        /// matcher, without order by the goods-receipt matcher, DesAdv and new-article lists by
        /// their own matchers.
        /// </summary>
        private IList<AnbPosition> _GeladeneAnbPositionenMitAuftrag;
        private IList<AnbPosition> _GeladeneAnbPositionenOhneAuftrag;
        private IList<AnbPosition> _GeladeneAnbPositionenFuerDesAdv;
        private IList<AnbPosition> _GeladeneAnbPositionenFuerNeuenArtikel;
        /// <summary>
        /// Used only to decide whether any work exists; the booking is still built from all
        /// WeBuchungen.
        /// </summary>
        private IList<BuchungWareneingang> _GueltigeWareneingangsbuchungen;

        /// <summary>
        /// Must be called before FuehreVerteilungDurch, or that call throws InvalidDataException.
        /// </summary>
        public void InitialisiereService(IAnbPositionService service)
        {
            _Service = service;
        }

        /// <summary>
        /// Returns an empty FehlerObjekt when distribution is switched off or no receipt has
        /// positions; otherwise it returns the service result. Null arguments throw even when
        /// distribution is switched off, because validation runs before the flag check.
        /// </summary>
        public GlobaleDefinitionen.FehlerObjekt FuehreVerteilungDurch(ServerParameter serverParameter,
            AnbBuchungsParameter buchungsParameter)
        {
            _Initialisiere(serverParameter, buchungsParameter);

            if (!_Buchungsparameter.VerteilungDurchfuehren)
                return new GlobaleDefinitionen.FehlerObjekt();

            _ErmittleGueltigeWareneingangsbuchungen();
            if (!_GueltigeWareneingangsbuchungen.Any())
                return new GlobaleDefinitionen.FehlerObjekt();

            return _FuehreVerteilungDurch();
        }

        private void _Initialisiere(ServerParameter serverParameter, AnbBuchungsParameter buchungsParameter)
        {
            if (_Service == null)
                throw new InvalidDataException("service");
            if (serverParameter == null)
                throw new InvalidDataException("serverParameter");
            if (buchungsParameter == null)
                throw new InvalidDataException("buchungsParameter");
            _ServerParameter = serverParameter;
            _Buchungsparameter = buchungsParameter;
            // Must follow the assignment of _Buchungsparameter, because the new booking copies its
            // DruckeEtikett flag.
            _ErstelleNeueBuchungFuerDieVerteilung();
            _ErstelleListenFuerGeladeneAnbPositionen();
        }

        private void _ErmittleGueltigeWareneingangsbuchungen()
        {
            // A receipt counts as valid as soon as it has at least one position, whatever the
            // quantities.
            _GueltigeWareneingangsbuchungen = _Buchungsparameter.WeBuchungen.Where(w => w.Positionen.Any()).ToList();
        }

        private void _ErstelleListenFuerGeladeneAnbPositionen()
        {
            // Gives the run empty lists before loading, so nothing from a previous run remains;
            // loading replaces them again.
            _GeladeneAnbPositionenOhneAuftrag = new List<AnbPosition>();
            _GeladeneAnbPositionenMitAuftrag = new List<AnbPosition>();
            _GeladeneAnbPositionenFuerDesAdv = new List<AnbPosition>();
            _GeladeneAnbPositionenFuerNeuenArtikel = new List<AnbPosition>();
        }

        private void _ErstelleNeueBuchungFuerDieVerteilung()
        {
            // A fresh booking per run, so positions from an earlier call never carry over.
            _BuchungVerteilung = new BuchungVerteilung
            {
                Positionen = new List<BuchungVerteilungPosition>(),
                DruckeEtikett = _Buchungsparameter.DruckeEtikett
            };
        }

        private GlobaleDefinitionen.FehlerObjekt _FuehreVerteilungDurch()
        {
            try
            {
                _LadeWareneingaenge();
                _ErstelleBuchungFuerDieVerteilung();
                return _VerteilungAnwenden(_BuchungVerteilung);
            }
            catch (Exception ex)
            {
                // Logs with the user id, or an empty string when no parameters are set, under the
                // tag "IPOS". The bare throw then rethrows with the original stack trace.
                ex.SchreibeException(_ServerParameter != null ? _ServerParameter.UserId : string.Empty, "IPOS");
                throw;
            }
        }

        private void _LadeWareneingaenge()
        {
            // The criteria split receipt positions by which keys they carry: KeyWpag for receipts
            // without an order, BestNr and LfdNr for dispo, only KeyDadk and KeyDadp for DesAdv,
            // and none of these for new articles.
            var suchkriterienWareneingang = _ErstelleSuchkriterienFuerWareneingang();
            var suchkriterienDispo = _ErstelleSuchkriterienFuerDispo();
            var suchkriterienDesAdv = _ErstelleSuchkriterienFuerDesAdv();
            var suchkriterienNeuArt = _ErstelleSuchkriterienFuerNeuenArtikel();

            // The service takes the dispo criteria before the goods-receipt criteria, unlike the
            // order of the local variables above.
            var anbPositionsListen = _Service.HoleAnbPositionsListenFuer(_ServerParameter, suchkriterienDispo,
                suchkriterienWareneingang, suchkriterienDesAdv, suchkriterienNeuArt);

            // Each list keeps only positions usable for distribution; a null list from the service
            // becomes an empty one.
            _GeladeneAnbPositionenMitAuftrag =
                _ErmittleGuetigePositionenFuerDieVerteilung(anbPositionsListen.PositionenMitAuftrag);
            _GeladeneAnbPositionenOhneAuftrag =
                _ErmittleGuetigePositionenFuerDieVerteilung(anbPositionsListen.PositionenOhneAuftrag);
            _GeladeneAnbPositionenFuerDesAdv =
                _ErmittleGuetigePositionenFuerDieVerteilung(anbPositionsListen.PositionenFuerDesAdv);
            _GeladeneAnbPositionenFuerNeuenArtikel =
                _ErmittleGuetigePositionenFuerDieVerteilung(anbPositionsListen.PositionenFuerNeuenArtikel);
        }

        private IList<AnbAusgewaehltePosition> _ErstelleSuchkriterienFuerWareneingang()
        {
            // A receipt qualifies only if all its positions have positive quantity and KeyWpag;
            // All is true on an empty list, so a receipt without positions also adds its KeyAgru.
            // Distinct collapses equal KeyAgru values only if AnbAusgewaehltePosition defines
            // value equality.
            return _Buchungsparameter.WeBuchungen
                .Where(w => w.Positionen.All(p => p.Menge > 0 && p.KeyWpag > 0)).ToList()
                .Select(w => new AnbAusgewaehltePosition
                {
                    KeyAgru = w.KeyAgru
                })
                .Distinct()
                .ToList();
        }

        private IList<AnbAusgewaehltePosition> _ErstelleSuchkriterienFuerDispo()
        {
            // One criterion per position with positive quantity, BestNr and LfdNr, across all
            // receipts. LfdNr is narrowed to short, so values above 32767 do not survive the cast
            // unchanged.
            return _Buchungsparameter.WeBuchungen
                .SelectMany(w => w.Positionen
                    .Where(p => p.Menge > 0 && p.BestNr > 0 && p.LfdNr > 0)
                    .Select(g => new AnbAusgewaehltePosition
                    {
                        BestellNr = g.BestNr,
                        LaufendeNr = (short)g.LfdNr
                    })
                )
                .Distinct()
                .ToList();
        }

        private IList<AnbAusgewaehltePosition> _ErstelleSuchkriterienFuerDesAdv()
        {
            var suchkriterienDesAdv = new List<AnbAusgewaehltePosition>();

            foreach (var weBuchung in _Buchungsparameter.WeBuchungen)
            {
                // Distinct works by value on the anonymous type, so each KeyDadk appears once per
                // receipt. Example: positions (Dadk 5, Dadp 1), (5, 2), (7, 1) give two criteria,
                // 5 with [1, 2] and 7 with [1].
                var dadks = weBuchung.Positionen
                    .Where(p => p.Menge > 0 && p.KeyWpag == 0 && p.BestNr == 0 && p.LfdNr == 0
                                && p.KeyDadk > 0 && p.KeyDadp > 0)
                    .Select(p => new { p.KeyDadk })
                    .Distinct()
                    .ToList();

                foreach (var dadk in dadks)
                {
                    // Collects KeyDadp from every position of the receipt with that KeyDadk,
                    // including positions the filter above excluded, such as those with zero
                    // quantity.
                    var dadpListe = weBuchung.Positionen
                        .Where(p => p.KeyDadk == dadk.KeyDadk)
                        .Select(p => p.KeyDadp)
                        .ToList();
                    suchkriterienDesAdv.Add(new AnbAusgewaehltePosition
                    {
                        KeyDadk = dadk.KeyDadk,
                        KeyDadpListe = dadpListe
                    });
                }
            }
            return suchkriterienDesAdv;
        }

        private IList<AnbAusgewaehltePosition> _ErstelleSuchkriterienFuerNeuenArtikel()
        {
            var positionen = new List<AnbAusgewaehltePosition>();

            foreach (var weBuchung in _Buchungsparameter.WeBuchungen)
            {
                // A receipt contributes its KeyAgru once if at least one position with positive
                // quantity carries no reference key at all.
                var neuePositionen = weBuchung.Positionen
                    .Where(p => p.Menge > 0 && p.KeyWpag == 0 && p.BestNr == 0 && p.LfdNr == 0 && p.KeyDadk == 0 && p.KeyDadp == 0)
                    .ToList();
                if (neuePositionen.Any())
                    positionen.Add(new AnbAusgewaehltePosition {KeyAgru = weBuchung.KeyAgru});
            }
            return positionen.Select(x => x).Distinct().ToList();
        }

        /// <summary>
        /// Walks all receipts in WeBuchungen, not only those kept in
        /// _GueltigeWareneingangsbuchungen.
        /// </summary>
        private void _ErstelleBuchungFuerDieVerteilung()
        {
            foreach (var wareneingang in _Buchungsparameter.WeBuchungen)
            {
                _ErstelleBuchungspositionenFuerDieVerteilungAus(wareneingang);
            }
        }

        private void _ErstelleBuchungspositionenFuerDieVerteilungAus(BuchungWareneingang wareneingang)
        {
            foreach (var position in wareneingang.Positionen)
            {
                _ErstelleBuchungspositionenFuerDieVerteilungAus(wareneingang, position);
            }
        }

        private void _ErstelleBuchungspositionenFuerDieVerteilungAus(BuchungWareneingang wareneingang,
                                                                     BuchungWareneingangPosition wareneingangposition)
        {
            // Positions with zero or negative quantity produce nothing. Every other position is
            // tried against all four matchers in turn; a position may match in several, and
            // _FuegePositionInVerteilungParameterEin drops repeated key combinations.
            if (wareneingangposition.Menge <= 0)
                return;
            _ErstelleBuchungspositionenAusWareneingang(wareneingang, wareneingangposition);
            _ErstelleBuchungspositionenAusDispos(wareneingang, wareneingangposition);
            _ErstelleBuchungspositionenAusDesAdv(wareneingang, wareneingangposition);
            _ErstelleBuchungspositionenAusNeuenArtikel(wareneingang, wareneingangposition);
        }

        private void _ErstelleBuchungspositionenAusWareneingang(BuchungWareneingang wareneingang,
                                                                BuchungWareneingangPosition wePosition)
        {
            // Only receipt positions with a size key take this path; the dispo matcher handles the
            // rest.
            if (wePosition.KeyWpag <= 0)
                return;
            var anbPositionen = _GeladeneAnbPositionenOhneAuftrag
                .Where(p => p.KeyFili == wePosition.KeyFili
                            && p.KeyAgru == wareneingang.KeyAgru
                            && p.KeyAaus == wareneingang.KeyAaus
                            && p.Groessen.Any(g => g.KeyWpag == wePosition.KeyWpag))
                .ToList();
            if (!anbPositionen.Any())
                return;
            foreach (var anbPosition in anbPositionen)
            {
                // Also requires the matching PosRef, so an ANB position whose size has the right
                // KeyWpag but another PosRef is skipped. Unlike the dispo matcher, every matching
                // ANB position adds an entry.
                var groesse = anbPosition.Groessen.FirstOrDefault(g => g.KeyWpag    == wePosition.KeyWpag 
                                                                       && g.PosRef == wePosition.PosRef);
                if (groesse == null)
                    continue;
                _FuegePositionInVerteilungParameterEin(anbPosition.KeyWkop, anbPosition.KeyWpar, groesse.KeyWpag, wePosition.Menge, wePosition.KeyVert);

            }
        }

        private void _ErstelleBuchungspositionenAusDispos(BuchungWareneingang wareneingang,
                                                          BuchungWareneingangPosition wePosition)
        {
            // Complement to the goods-receipt matcher: runs only when KeyWpag is zero or negative,
            // and uses only the first matching ANB position.
            if (wePosition.KeyWpag > 0)
                return;
            var anbPosition = _GeladeneAnbPositionenMitAuftrag
                .FirstOrDefault(
                    p => p.BestellNr == wePosition.BestNr
                         && p.LfdNr == wePosition.LfdNr
                         && p.KeyFili == wePosition.KeyFili
                         && p.KeyAgru == wareneingang.KeyAgru
                         && p.KeyAaus == wareneingang.KeyAaus
                         && p.Groessen.Any(x => x.PosRef.Equals(wePosition.PosRef)));
            if (anbPosition == null)
                return;
            // Given the Any test above, a size with this PosRef exists, so this guard only matters
            // if PosRef comparisons differ between Equals and ==.
            var groesse = anbPosition.Groessen.FirstOrDefault(g => g.PosRef == wePosition.PosRef);
            if (groesse == null)
                return;
            _FuegePositionInVerteilungParameterEin(anbPosition.KeyWkop, anbPosition.KeyWpar, groesse.KeyWpag,
                wePosition.Menge, wePosition.KeyVert);
        }

        private void _ErstelleBuchungspositionenAusDesAdv(BuchungWareneingang wareneingang,
                                                          BuchungWareneingangPosition wePosition)
        {

            // Apart from branch, KeyAgru and KeyAaus, the match rests on KeyDadk alone; the size
            // is then picked by PosRef and may differ from the one whose KeyDadk matched.
            var anbPosition = _GeladeneAnbPositionenFuerDesAdv.FirstOrDefault(p => p.KeyFili == wePosition.KeyFili
                                                      && p.KeyAgru == wareneingang.KeyAgru
                                                      && p.KeyAaus == wareneingang.KeyAaus
                                                      && p.Groessen.Any(g => g.KeyDadk == wePosition.KeyDadk));
            if (anbPosition == null)
                return;
            var groesse = anbPosition.Groessen.FirstOrDefault(g =>
                g.PosRef == wePosition.PosRef);
            if (groesse == null)
                return;
            _FuegePositionInVerteilungParameterEin(anbPosition.KeyWkop, anbPosition.KeyWpar, groesse.KeyWpag, wePosition.Menge,
                                                   wePosition.KeyVert);
        }

        private void _ErstelleBuchungspositionenAusNeuenArtikel(BuchungWareneingang wareneingang,
                                                                BuchungWareneingangPosition wePosition)
        {
            // Only ANB positions without order and running number qualify, and each of them adds
            // an entry.
            var anbPositionen = _GeladeneAnbPositionenFuerNeuenArtikel
                .Where(p => p.BestellNr == 0 && p.LfdNr == 0
                            && p.KeyFili == wePosition.KeyFili
                            && p.KeyAgru == wareneingang.KeyAgru
                            && p.KeyAaus == wareneingang.KeyAaus
                            && p.Groessen.Any(g => g.PosRef == wePosition.PosRef))
                .ToList();
            if (!anbPositionen.Any())
                return;
            foreach (var anbPosition in anbPositionen)
            {
                var groesse = anbPosition.Groessen.FirstOrDefault(g => g.PosRef == wePosition.PosRef);
                if (groesse == null)
                    return;
                // Passes the quantity of the ANB size, not of the receipt position.
                _FuegePositionInVerteilungParameterEin(anbPosition.KeyWkop, anbPosition.KeyWpar, groesse.KeyWpag,
                    groesse.Menge, wePosition.KeyVert);

            }
        }

        private void _FuegePositionInVerteilungParameterEin(int keyWkop, short keyWpar, int keyWpag,
                                                            decimal weMenge, int? keyVert)
        {
            // A positive KeyVert on the booking overrides the position's; otherwise the position's
            // value is used, with null mapped to 0. Example: booking 0 and position 12 give 12;
            // booking 3 gives 3 whatever the position holds.
            var key_Vert = _Buchungsparameter.KeyVert > 0 ? _Buchungsparameter.KeyVert : keyVert ?? 0;
            // Example: a position matched both as a receipt and as new article with the same
            // KeyWkop, KeyWpar, KeyWpag and KeyVert is added only once.
            if (_IstPositionFuerVerteilungErstellt(keyWkop, keyWpar, keyWpag, key_Vert))
                return;
            // weMenge is not written into the new position; only the four keys are stored.
            var verteilungPosition = new BuchungVerteilungPosition
            {
                KeyWkop =  keyWkop,
                KeyWpar = keyWpar,
                KeyWpag = keyWpag,
                KeyVert = key_Vert
            };
            _BuchungVerteilung.Positionen.Add(verteilungPosition);
        }

        private bool _IstPositionFuerVerteilungErstellt(int keyWkop, int keyWpar, int keyWpag, int keyVert)
        {
            // Linear scan over the positions built so far, so the run does quadratic work in the
            // number of positions.
            return _BuchungVerteilung.Positionen.Any(p =>
                p.KeyWkop == keyWkop
                && p.KeyWpar == (short)keyWpar
                && p.KeyWpag == keyWpag
                && p.KeyVert == keyVert);
        }

        private IList<AnbPosition> _ErmittleGuetigePositionenFuerDieVerteilung(IEnumerable<AnbPosition> positionen)
        {
            // Keeps positions with a positive receipt quantity that are not yet distributed and
            // have positive KeyWkop, KeyWpar and KeyWpag; null input yields an empty list.
            return positionen?.Where(p => p.WeMenge > 0
                                          && !p.Verteilt
                                          && p.KeyWkop > 0
                                          && p.KeyWpar > 0
                                          && p.KeyWpag > 0
                                          ).ToList() ?? new List<AnbPosition>();
        }

        private GlobaleDefinitionen.FehlerObjekt _VerteilungAnwenden(BuchungVerteilung buchungVerteilungParameter)
        {
            // The service's FehlerObjekt is returned unchanged to the caller of
            // FuehreVerteilungDurch.
            return _Service.VerteilungAnwenden(_ServerParameter, buchungVerteilungParameter);
        }
    }
}
