/*
 * Books goods receipts for a list of positions as a service operation. It stores the call's inputs
 * in fields, reads two options, keeps only the positions that can be booked, and has the data
 * preparer turn them into goods-receipt records. Those records are booked one after another
 * through the goods-receipt booking service, indexed by _WeSatz. Each record is matched back to
 * its source position by LfdNr, BestellNr and PositionsId. A successful booking copies the booked
 * quantities onto that position, while a failed one adds the position's identifiers and the
 * booking errors to _Fehler, and booking carries on with the next record. The collected errors
 * decide whether the updated positions come back as success or failure.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.ServiceModel;
using System.ServiceModel.Activation;
using ElvoNex.GlobaleDefinitionen;
using ElvoNex.Resourcen;
using GlobaleDefinitionen;
using GlobaleDefinitionen.Extensions;
using Implementationen;

namespace ElvoNex.Implementationen.Artikelverwaltung.Auftragsbearbeitung
{
    [ServiceBehavior(IncludeExceptionDetailInFaults = true)]
    [AspNetCompatibilityRequirements(RequirementsMode =
        AspNetCompatibilityRequirementsMode.Allowed)]
    public class AnbWareneingangBucher : IAnbWareneingangBucherService
    {
        private readonly IWareneingangBucherService _WareneingangBucherService;
        private readonly IWareneingangsDatenVorbereiter _DatenVorbereiter;
        private readonly IOptiService _OptiService;
        private readonly IAnbPositionsLader _AnbPositionsLader;
        /// <summary>
        /// This and the following fields hold the state of one BucheWareneingaenge call and are
        /// overwritten at its start, so the private helpers read them instead of taking parameters.
        /// </summary>
        private DruckVorgabe _DruckVorgabe;
        /// <summary>
        /// Index of the record currently being booked; it is reset to 0 just before booking and
        /// read by both _Buche and _ErstelleParameter.
        /// </summary>
        private int _WeSatz;
        private WareneingangsBuchnungsEinstellungen _BuchungsEinstellungen;
        private List<Wareneingangsdaten> _Wareneingaenge;
        private WinWaResourcenManager _WinwaResourcenManager;
        private IList<AnbPosition> _Anbpositionen;
        private ServerParameter _ServerParameter;
        private bool _ErstverteilungAktiv;
        private bool _LfdNrBeiArtikelnrAenderungZuruecksetzen;
        private FehlerObjekt _Fehler;

        public AnbWareneingangBucher()
            : this(new WareneingangBucherImplementation(),
                new WareneingangsDatenVorbereiter(),
                new OptiImplementation(),
                new AnbPositionsLader())
        {
        }

        public AnbWareneingangBucher(IWareneingangBucherService wareneingangBucherService,
            IWareneingangsDatenVorbereiter datenVorbereiter,
            IOptiService optiService,
            IAnbPositionsLader anbPositionsLader)
        {
            _WareneingangBucherService = wareneingangBucherService;
            _DatenVorbereiter = datenVorbereiter;
            _OptiService = optiService;
            _AnbPositionsLader = anbPositionsLader;
        }

        [OperationBehavior(Impersonation = ImpersonationOption.Allowed)]
        public Ergebnis<IList<AnbPosition>> BucheWareneingaenge(ServerParameter serverParameter, IList<AnbPosition> anbpositionen, DruckVorgabe druckVorgabe, WareneingangsBuchnungsEinstellungen buchnungsEinstellungen)
        {
            try
            {
                _ServerParameter = serverParameter;
                _DruckVorgabe = druckVorgabe;
                _BuchungsEinstellungen = buchnungsEinstellungen;
                _Anbpositionen = anbpositionen;

                // This must run first because it creates _Fehler and the resource manager used
                // when reporting errors, and resets the data preparer before Wandle fills it.
                _Initialisiere();
                _OptionenLaden();

                // Wandle sees only the filtered positions, but the matching after each booking
                // searches the full _Anbpositionen list.
                var wareneingangsFaehigePositionen = _Anbpositionen.Where(_IstPositionBuchbar).ToList();
                _DatenVorbereiter.Wandle(wareneingangsFaehigePositionen, buchnungsEinstellungen, _ErstverteilungAktiv);
                _Wareneingaenge = _DatenVorbereiter.WareneingangsdatenListe.ToList();

                // When no position yields a record, nothing is booked and the call succeeds with a
                // null list instead of the input positions.
                if (!_Wareneingaenge.Any())
                {
                    return Ergebnis<IList<AnbPosition>>.Erfolg(null);
                }

                _WeSatz = 0;
                _Buche();

                // Errors from any booking make the whole result a failure, yet positions that did
                // book keep their updated quantities in the returned list.
                return _Fehler.HatFehler() ? Ergebnis<IList<AnbPosition>>.Fehlschlag(_Fehler, _Anbpositionen) : Ergebnis<IList<AnbPosition>>.Erfolg(_Anbpositionen,_Fehler);
            }
            catch (Exception ex)
            {
                // An exception from any booking ends the whole run; it is logged under the user id
                // and only its message reaches the caller.
                LogSchreiber.SchreibeException(ex, _ServerParameter.UserId, "IPOS");
                return Ergebnis<IList<AnbPosition>>.UnerwarteterFehler(ex.Message);
            }
        }

        private void _Initialisiere()
        {
            _Fehler = new FehlerObjekt();
            _WinwaResourcenManager = WinWaResourcenManager.ErstelleResourcenManager(_ServerParameter.Sprache);
            _DatenVorbereiter.Initialisiere();
        }

        private void _OptionenLaden()
        {
            // Both flags are false when the option service has no value; the first goes to Wandle,
            // the second to every booking call.
            _ErstverteilungAktiv = _OptiService.HoleBoolWertMitDefault(_ServerParameter, 5120, false);
            _LfdNrBeiArtikelnrAenderungZuruecksetzen = _OptiService.HoleBoolWertMitDefault(_ServerParameter, 516, false);
        }

        /// <summary>
        /// A position is bookable only if it is selected and has an open quantity or a DesAdv
        /// quantity with DesAdvStatus below 7. Example: selected, Offen 0, DesAdvMenge 5,
        /// DesAdvStatus 3 gives true; the same with DesAdvStatus 7 gives false.
        /// </summary>
        private bool _IstPositionBuchbar(AnbPosition anbPosition)
        {
            return anbPosition.Ausgewaehlt && (anbPosition.Offen > 0 || (anbPosition.DesAdvMenge > 0 && anbPosition.DesAdvStatus < 7));
        }

        /// <summary>
        /// Combines the record at _WeSatz with the call-wide settings; the delivery date loses its
        /// time part, LfdNr is cast to int and DisposSindAbgeglichen is always true.
        /// </summary>
        private WareneingangBuchungsParameter _ErstelleParameter()
        {
            var wareneingang = _Wareneingaenge[_WeSatz];

            var parameter = new WareneingangBuchungsParameter
            {
                Artikel = wareneingang.Artikel,
                Mengen = wareneingang.Buchungsmengen,
                RestDispoMengen = wareneingang.RestDispoMengen,
                Bestellkonditionen = wareneingang.Bestellkonditionen,
                BestNr = wareneingang.BestellNr,
                LfdNr = (int)wareneingang.LfdNr,
                LieferscheinNr = wareneingang.LieferscheinNr,
                Liefertermin = wareneingang.Liefertermin.Date,
                DruckVorgabe = _DruckVorgabe,

                RechnungsNr = _BuchungsEinstellungen.RechnungsNr,
                Rechnungsdatum = _BuchungsEinstellungen.Rechnungsdatum,
                Valuta = _BuchungsEinstellungen.Valuta,
                Beig = _TrageBestelleigenschaftEin(wareneingang.Beig, _BuchungsEinstellungen.Beig),
                UvpAktivieren = _BuchungsEinstellungen.UvpAktivieren,
                RestDisposStornieren = _BuchungsEinstellungen.RestDisposStornieren,
                AufAktuelleSaisonAendern = _BuchungsEinstellungen.AufAktuelleSaisonAendern,
                Direktdruck = _BuchungsEinstellungen.Direktdruck,
                DisposSindAbgeglichen = true,
                VerteilungDurchfuehren = _BuchungsEinstellungen.VerteilungDurchfuehren,
                KeyVert = _BuchungsEinstellungen.KeyVert,
                MitKundenbestellung = wareneingang.MitKundenbestellung
            };

            return parameter;
        }

        /// <summary>
        /// The entered value wins whenever it has text, and only a null or empty entry falls back
        /// to the order's value. Example: order 'X' with entry 'Y' gives 'Y'; order 'X' with entry
        /// null gives 'X'.
        /// </summary>
        private string _TrageBestelleigenschaftEin(string beigAusAuftrag, string beigAusEingabe)
        {
            if (string.IsNullOrEmpty(beigAusEingabe))
            {
                return beigAusAuftrag;
            }
            return beigAusEingabe;
        }

        /// <summary>
        /// Books the record at _WeSatz and then calls itself for the next index, so the recursion
        /// depth equals the number of records; it stops once the index passes the end.
        /// </summary>
        private void _Buche()
        {
            if (_WeSatz >= _Wareneingaenge.Count)
            {
                return;
            }

            // The parameter has to be built before the index moves, because _ErstelleParameter
            // reads _Wareneingaenge[_WeSatz].
            var fehlerObjekt = _WareneingangBucherService.Buche(_ServerParameter, _ErstelleParameter(), _LfdNrBeiArtikelnrAenderungZuruecksetzen);
            var wedaten = _Wareneingaenge[_WeSatz];
            // All three keys must match; if no position matches, the booking result is neither
            // reported as an error nor copied to a position.
            var position = _Anbpositionen.FirstOrDefault(x => x.LfdNr == wedaten.LfdNr && x.BestellNr == wedaten.BestellNr && x.PositionsId == wedaten.PositionsId);
            if (position != null)
            {
                if (fehlerObjekt.HatFehler())
                {
                    _ErgaenzeUmPositionsInfos(position, fehlerObjekt);
                }
                else
                {
                    _SetzeGebuchteMengen(wedaten, position);
                }
            }

            // The index advances after a failure too, so one failed record does not stop the rest.
            _WeSatz++;

            _Buche();
        }

        /// <summary>
        /// Puts two localized lines, the article number and the own order number, in front of the
        /// booking's errors so that each error block names its position.
        /// </summary>
        private void _ErgaenzeUmPositionsInfos(AnbPosition anbPosition, FehlerObjekt fehler)
        {
            _Fehler.Add(string.Format(_WinwaResourcenManager["Artikelnr"] + " '{0}'", anbPosition.Artikelnummer));
            _Fehler.Add(string.Format(_WinwaResourcenManager["EigeneAuftragsnummer"] + " '{0}'", anbPosition.EigeneAuftragsnummer));
            _Fehler.AddRange(fehler);
        }

        /// <summary>
        /// Each size's WeMenge becomes its Menge. The branch key is taken from the first booking
        /// quantity, so Buchungsmengen needs at least one entry, and the receipt date is the
        /// settings' Eingangsdatum without its time part.
        /// </summary>
        private void _SetzeGebuchteMengen(Wareneingangsdaten wedaten, AnbPosition anbPosition)
        {
            foreach (var anbPositionGroesse in anbPosition.Groessen)
            {
                anbPositionGroesse.WeMenge = anbPositionGroesse.Menge;
            }

            anbPosition.KeyFili = wedaten.Buchungsmengen[0].FiliKey;
            anbPosition.Wareneingangsdatum = _BuchungsEinstellungen.Eingangsdatum.Date;

            anbPosition.BerechneSummen();
        }

        private void _LadeGebuchtePositionenNeu()
        {
            var aktualisierbarePositionen = _ErmittleAktualisierbarePositionen(_Anbpositionen);
            if (!aktualisierbarePositionen.Any())
            {
                return;
            }

            _LadePositionen(aktualisierbarePositionen);
        }

        private IList<AnbPosition> _ErmittleAktualisierbarePositionen(IList<AnbPosition> positionen)
        {
            var anbpositionenInklGebuchterMengen = new List<AnbPosition>();
            anbpositionenInklGebuchterMengen.AddRange(_ErmittlePositionenMitAuftragFuer(positionen));
            anbpositionenInklGebuchterMengen.AddRange(_ErmittlePositionenOhneAuftragFuer(positionen));
            anbpositionenInklGebuchterMengen.AddRange(_ErmittlePositionenDesAdvFuer(positionen));
            anbpositionenInklGebuchterMengen.AddRange(_ErmittlePositionenFuerNeueArtikel(positionen));

            return anbpositionenInklGebuchterMengen;
        }

        private IEnumerable<AnbPosition> _ErmittlePositionenMitAuftragFuer(IEnumerable<AnbPosition> positionen)
        {
            return positionen.Where(p => p.KeyWkop == 0 && p.KeyWpar == 0 && p.BestellNr > 0 && p.LfdNr > 0).ToList();
        }

        private IEnumerable<AnbPosition> _ErmittlePositionenOhneAuftragFuer(IEnumerable<AnbPosition> positionen)
        {
            return positionen.Where(p => p.KeyWkop > 0 && p.KeyWpar > 0).ToList();
        }

        private IEnumerable<AnbPosition> _ErmittlePositionenDesAdvFuer(IEnumerable<AnbPosition> positionen)
        {
            return positionen.Where(p => p.BestellNr == 0 && p.LfdNr == 0 && p.KeyWkop == 0 && p.KeyWpar == 0 && p.Offen == 0 && p.DesAdvMenge != 0).ToList();
        }

        private IEnumerable<AnbPosition> _ErmittlePositionenFuerNeueArtikel(IEnumerable<AnbPosition> positionen)
        {
            return positionen.Where(p => p.BestellNr == 0 && p.LfdNr == 0 && p.KeyWkop == 0 && p.KeyWpar == 0 && p.Offen == 0 && p.Menge == 0 && p.DesAdvMenge == 0).ToList();
        }

        private void _LadePositionen(IList<AnbPosition> positionen)
        {
            _AnbPositionsLader.LadeFuer(_ServerParameter, positionen);
            if (_AnbPositionsLader.Fehler.HatFehler())
            {
                _Fehler.AddRange(_AnbPositionsLader.Fehler);
                return;
            }

            _Anbpositionen.Clear();
            _Anbpositionen.AddRange(_AnbPositionsLader.ListeDerPositionenMitAuftrag);
            _Anbpositionen.AddRange(_AnbPositionsLader.ListeDerPositionenOhneAuftrag);
            _Anbpositionen.AddRange(_AnbPositionsLader.ListeDerPositionenFuerDesAdv);
            _Anbpositionen.AddRange(_AnbPositionsLader.ListeDerPositionenFuerNeuenArtikel);
        }
    }
}
