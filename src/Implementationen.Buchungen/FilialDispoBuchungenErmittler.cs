/*
 * Splits one dispo booking into one booking per branch, each tied to an order header for that
 * branch. The public entry validates the parameters, loads the branch rows, loads the order whose
 * bkop_bestnr equals the booking's order number (it must be open), and derives a base order number
 * from it. Positions are then grouped by branch key, and for each group an order header is reused,
 * renamed or created before a new booking pointing at it is built. State for a run lives in
 * fields, so the per-branch helpers depend on _Initialisiere, _LadeAuftragZuDispoBuchung and
 * _ErmittleErsteAuftragsnummer having run first. A failure for one branch is recorded in the
 * result without stopping the other branches.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using ElvoNex;
using ElvoNex.Implementationen.Artikelverwaltung.Buchungen;
using ElvoNex.Implementationen.Buchungen;
using ElvoNex.Resourcen;
using GlobaleDefinitionen;
using GlobaleDefinitionen.Extensions;

namespace Implementationen.Buchungen
{
    public class FilialDispoBuchungenErmittler : IFilialDispoBuchungenErmittler
    {
        private readonly IFiliService _FiliService;
        private readonly IBkopService _BkopService;
        private readonly ILaufendeAuftragsnummerErmittler _LaufendenummerErmittler;
        private readonly IWinWaResourcenManager _ResourcenManager;

        private ServerParameter _ServerParameter;
        private ErweiterteBuchungsParameter _BuchungsParameter;
        /// <summary>
        /// Filled on the first call that reaches _LadeFilialen and then reused by every later call
        /// on the same instance.
        /// </summary>
        private ObservableCollection<Fili> _Filialen;
        /// <summary>
        /// Base order number from which each branch number is built by appending "_F" and the
        /// branch number.
        /// </summary>
        private string _ErsteAuftragsnummer;
        /// <summary>
        /// Order header matched by order number; for a provisional order it is changed in place and
        /// saved as the first branch's order.
        /// </summary>
        private Bkop _AuftragZuDispoBuchung;

        /// <summary>
        /// Wires the concrete service implementations; the second constructor lets callers supply
        /// their own.
        /// </summary>
        public FilialDispoBuchungenErmittler()
            : this(new FiliImplementation(), new BkopImplementation(), new LaufendeAuftragsnummerErmittler(), new WinWaResourcenManager())
        {
        }

        public FilialDispoBuchungenErmittler(IFiliService filiService, IBkopService bkopService, ILaufendeAuftragsnummerErmittler laufendenummerErmittler, IWinWaResourcenManager resourcenManager)
        {
            _FiliService = filiService;
            _BkopService = bkopService;
            _LaufendenummerErmittler = laufendenummerErmittler;
            _ResourcenManager = resourcenManager;
        }

        public Ergebnis<IList<BuchungDispoPlus>> ErstelleDispobungenFuerDieFilialen(BuchungDispoPlus dispoBuchung, ErweiterteBuchungsParameter buchungsParameter)
        {
            try
            {
                return _ErstelleFilialauftraege(dispoBuchung, buchungsParameter);
            }
            catch (Exception e)
            {
                // _ServerParameter may still be null if the failure happened before
                // _Initialisiere, hence the empty user id fallback; after an earlier call it holds
                // that call's value.
                LogSchreiber.SchreibeLogEintrag(LogLevel.Error, e.ToString(), _ServerParameter != null ? _ServerParameter.UserId : string.Empty, "IPOS");
                // Parameter checks throw ArgumentExceptions, so invalid input also ends here as an
                // unexpected-error result with a localized message.
                return Ergebnis<IList<BuchungDispoPlus>>.UnerwarteterFehler(_ResourcenManager["VorgangFehlgeschlagen"]);
            }
        }

        private Ergebnis<IList<BuchungDispoPlus>> _ErstelleFilialauftraege(BuchungDispoPlus buchung, ErweiterteBuchungsParameter buchungsParameter)
        {
            // A null booking or one without positions yields success with an empty list, before
            // any parameter check runs.
            if (_IstDieBuchungUngueltig(buchung))
            {
                return Ergebnis<IList<BuchungDispoPlus>>.Erfolg(new List<BuchungDispoPlus>());
            }

            _Initialisiere(buchung, buchungsParameter);

            var fehler = _LadeFilialen();
            if (fehler.HatFehler())
            {
                return Ergebnis<IList<BuchungDispoPlus>>.Fehlschlag(fehler);
            }

            fehler = _LadeAuftragZuDispoBuchung(buchung.Bestellnummer);
            if (fehler.HatFehler())
            {
                return Ergebnis<IList<BuchungDispoPlus>>.Fehlschlag(fehler);
            }

            _ErmittleErsteAuftragsnummer();
            return _ErstelleNeueDisposFuerDieFilialen(buchung);
        }

        private bool _IstDieBuchungUngueltig(BuchungDispoPlus buchung)
        {
            return buchung == null || buchung.Positionen == null || !buchung.Positionen.Any(x => true);
        }

        private void _Initialisiere(IBuchungDispoPlus buchung, ErweiterteBuchungsParameter buchungsParameter)
        {
            _PruefeBuchungParameter(buchung, buchungsParameter);
            _ServerParameter = buchung.Parameter;
            // Sets the culture before any resource lookup, so the error texts produced later in
            // the run use the booking's language.
            _ResourcenManager.SetzeKulturAusSprache(_ServerParameter.Sprache);
        }

        private void _PruefeBuchungParameter(IBuchungDispoPlus buchung, ErweiterteBuchungsParameter buchungsParameter)
        {
            // These exceptions are not handled here; the public method catches them.
            if (buchung.Parameter == null)
            {
                throw new ArgumentException("serverParameter");
            }

            if (buchungsParameter == null)
            {
                throw new ArgumentNullException("buchungsParameter");
            }

            if (buchungsParameter.KeyLief <= 0)
            {
                throw new ArgumentException(string.Format("Der Lieferant (KeyLief: {0}) ist ungültig.", buchungsParameter.KeyLief));
            }

            if (buchung.Bestellnummer <= 0)
            {
                throw new ArgumentException(string.Format("Die Bestellnummer ({0}) ist ungültig.", buchung.Bestellnummer));
            }

            if (string.IsNullOrWhiteSpace(buchungsParameter.Auftrag))
            {
                throw new ArgumentException("Die Auftragsnummer ist leer.");
            }

            // Stored only after every check has passed, so later steps can rely on a positive
            // KeyLief and a non-blank Auftrag.
            _BuchungsParameter = buchungsParameter;
        }

        private FehlerObjekt _LadeFilialen()
        {
            // The service is queried only while the field is null, using a filter for rows whose
            // fili_deldat is null.
            if (_Filialen == null)
            {
                _Filialen = _FiliService.HoleAlleFuerFilter(_ServerParameter, _ErstelleFiliterFuerFilialen());
            }

            // An empty branch list fails the whole run, since no position could be assigned to a
            // branch.
            if (_Filialen == null || !_Filialen.Any(x => true))
            {
                return new FehlerObjekt(_ResourcenManager["DieFilialenKonntenNichtAusderDbErmitteltWerden"], null, 0);
            }

            return new FehlerObjekt();
        }

        private IList<Filterkriterium> _ErstelleFiliterFuerFilialen()
        {
            return Filterkriterium.FilterkriterienFuer(Filtertyp.UndVerknuepfung, Operator.IstNull, "fili_deldat");
        }

        private FehlerObjekt _LadeAuftragZuDispoBuchung(int bestellnummer)
        {
            // Cleared first so a header from an earlier call cannot survive a failed lookup.
            _AuftragZuDispoBuchung = null;

            var filterkriterien = Filterkriterium.FilterkriterienFuer(Filtertyp.UndVerknuepfung, Operator.Gleich, "bkop_bestnr", bestellnummer);
            var auftrag = _BkopService.HoleAlleFuerFilter(_ServerParameter, filterkriterien);
            if (auftrag == null || !auftrag.Any(x => true))
            {
                // The message shows buchungsParameter.Auftrag, not the order number that was
                // searched for.
                return new FehlerObjekt(string.Format(_ResourcenManager["DerAuftragXIstNichtVorhanden"], _BuchungsParameter.Auftrag), null, 0);
            }

            // If several headers share the order number, the first one returned is used.
            _AuftragZuDispoBuchung = auftrag.FirstOrDefault();
            if (_AuftragZuDispoBuchung.bkop_statuswe != (int)BkopStatuswe.Offen)
            {
                return new FehlerObjekt(string.Format(_ResourcenManager["DerAuftragXIstNichtOffen"], _BuchungsParameter.Auftrag), null, 0);
            }

            return new FehlerObjekt();
        }

        private void _ErmittleErsteAuftragsnummer()
        {
            // Example: "A123_F5" gives position 4 and a base of "A123"; with no "_F" the position
            // is -1, Substring throws, and the public method returns an error result.
            var position = _AuftragZuDispoBuchung.bkop_auftragsnr.LastIndexOf("_F", StringComparison.Ordinal);

            _ErsteAuftragsnummer = _AuftragZuDispoBuchung.bkop_vorl_auftrag
                ? _AuftragZuDispoBuchung.bkop_auftragsnr
                : _AuftragZuDispoBuchung.bkop_auftragsnr.Substring(0, position);
        }

        private Ergebnis<IList<BuchungDispoPlus>> _ErstelleNeueDisposFuerDieFilialen(BuchungDispoPlus buchung)
        {
            var buchungspositionenGruppiert = _GruppiereBuchungspositionenNachFiliale(buchung.Positionen);
            return _ErzeugeNeueDisposFuerJedeFilialeEinAuftrag(buchung, buchungspositionenGruppiert.ToList());
        }

        /// <summary>
        /// GroupBy keeps the order in which each branch key first appears in the positions.
        /// </summary>
        private IEnumerable<IGrouping<int, BuchungDispoPlusPosition>> _GruppiereBuchungspositionenNachFiliale(IEnumerable<BuchungDispoPlusPosition> positionen)
        {
            return positionen
                .GroupBy(x => x.KeyFili)
                .ToList();
        }

        private Ergebnis<IList<BuchungDispoPlus>> _ErzeugeNeueDisposFuerJedeFilialeEinAuftrag(BuchungDispoPlus buchung, IEnumerable<IGrouping<int, BuchungDispoPlusPosition>> buchungspositionenGruppiert)
        {
            // Starts as success; each failing branch switches Status to Fehlschlag and appends an
            // error, while bookings already built stay in Inhalt, so a failed result can still
            // carry partial content.
            var ergebnis = new Ergebnis<IList<BuchungDispoPlus>>
            {
                Status = ErgebnisStatusEnum.Erfolg,
                Fehler = new FehlerObjekt(),
                Inhalt = new List<BuchungDispoPlus>(),
            };

            foreach (var dispoBuchung in buchungspositionenGruppiert)
            {
                var filiale = _ErmittleFiliale(dispoBuchung.Key, ergebnis);
                if (filiale == null)
                {
                    continue;
                }

                _ErstelleDisposFuerDieFiliale(filiale, buchung, dispoBuchung.ToList(), ergebnis);
            }

            return ergebnis;
        }

        private Fili _ErmittleFiliale(int keyFili, Ergebnis<IList<BuchungDispoPlus>> ergebnis)
        {
            // Positions are matched to branches by fili_key_fili; an unknown key is logged and
            // recorded, and that whole group is skipped.
            var filiale = _Filialen.FirstOrDefault(x => x.fili_key_fili == keyFili);
            if (filiale == null)
            {
                LogSchreiber.SchreibeLogEintrag(LogLevel.Error, string.Format(_ResourcenManager["KonnteKeineFilialeFuerKeyFiliXErmitteln"], keyFili), _ServerParameter.UserId, "IPOS");
                ergebnis.Status = ErgebnisStatusEnum.Fehlschlag;
                ergebnis.Fehler.AddRange(new FehlerObjekt(string.Format(_ResourcenManager["KonnteKeineFilialeFuerKeyFiliXErmitteln"], keyFili), null, 0));
            }

            return filiale;
        }

        private void _ErstelleDisposFuerDieFiliale(Fili filiale, BuchungDispoPlus buchung, IEnumerable<BuchungDispoPlusPosition> positionen, Ergebnis<IList<BuchungDispoPlus>> ergebnis)
        {
            // Each branch runs in its own try so an exception for one branch is recorded and the
            // loop continues with the next.
            try
            {
                // The order number uses the branch number fili_fili, not the key the positions
                // were grouped by.
                var filialAuftrag = _ErmittleAuftragkopfFuerDieFiliale((int)filiale.fili_fili);
                if (filialAuftrag == null)
                {
                    ergebnis.Status = ErgebnisStatusEnum.Fehlschlag;
                    ergebnis.Fehler.AddRange(new FehlerObjekt(string.Format(_ResourcenManager["EsKonnteKeinenAuftragFuerDieFilialeXErstelltWerden"], filiale.fili_fili), null, 0));
                    return;
                }

                var filialAuftragsbuchung = _ErstelleBuchungFuerDieFiliale(buchung, filialAuftrag, positionen.ToList());
                ergebnis.Inhalt.Add(filialAuftragsbuchung);
            }
            catch (Exception e)
            {
                LogSchreiber.SchreibeLogEintrag(LogLevel.Error, e.ToString(), _ServerParameter.UserId, "IPOS");
                ergebnis.Status = ErgebnisStatusEnum.Fehlschlag;
                ergebnis.Fehler.AddRange(new FehlerObjekt(string.Format(_ResourcenManager["EsKonnteKeinenAuftragFuerDieFilialeXErstelltWerden"], filiale.fili_fili), null, 0));
            }
        }

        private Bkop _ErmittleAuftragkopfFuerDieFiliale(int filiFili)
        {
            // Example: base "A123" and branch 5 give "A123_F5".
            var neueAuftragsnummer = string.Format("{0}{1}{2}", _ErsteAuftragsnummer, "_F", filiFili);
            return _AktualisiereFilialAuftrag(neueAuftragsnummer);
        }

        private Bkop _AktualisiereFilialAuftrag(string filialAuftragsnummer)
        {
            // Only the first branch finds the header still provisional: renaming it sets
            // bkop_vorl_auftrag to false, so every later branch in the same run takes the
            // search-or-create path below.
            if (_AuftragZuDispoBuchung.bkop_vorl_auftrag)
            {
                return _PassDieDispoBestellunggAn(filialAuftragsnummer);
            }

            var filterkriterien = _ErstelleFilterFuerFilialauftrag(filialAuftragsnummer);
            // Finds branch orders of the same supplier whose number matches the adapted pattern
            // through a Like comparison.
            var vorhandeneFilialauftraege = _BkopService.HoleAlleFuerFilter(_ServerParameter, filterkriterien);
            if (vorhandeneFilialauftraege != null && vorhandeneFilialauftraege.Any(x => true))
            {
                // Sorting by number makes the choice deterministic: the lowest-numbered open
                // branch order is reused.
                var vorhandeneFilialauftraegeSortiert = vorhandeneFilialauftraege.OrderBy(x => x.bkop_auftragsnr).ToList();
                var offenerFilialauftrag = vorhandeneFilialauftraegeSortiert.FirstOrDefault(x => x.bkop_statuswe == (int)BkopStatuswe.Offen);
                if (offenerFilialauftrag != null)
                {
                    return offenerFilialauftrag;
                }

                // Matches exist but none is open, so a unique number is requested; when nothing
                // matches, the built number is used unchanged.
                filialAuftragsnummer = _LaufendenummerErmittler.ErzeugeEindeutigeAuftragsnummer(_ServerParameter, filialAuftragsnummer);
            }

            return _ErstelleNeuenFilialauftragUndSpeichere(filialAuftragsnummer);
        }

        private Bkop _PassDieDispoBestellunggAn(string neueAuftragsnummer)
        {
            // Rewrites the shared header in place; _ErsteAuftragsnummer was taken earlier and is
            // unaffected.
            _AuftragZuDispoBuchung.bkop_auftragsnr = neueAuftragsnummer;
            _AuftragZuDispoBuchung.bkop_vorl_auftrag = false;
            _AuftragZuDispoBuchung.Status = ElementStatus.Veraendert;

            var fehler = _BkopService.AktualisiereAuftrag(_ServerParameter, _AuftragZuDispoBuchung);
            // A null result counts as failure; returning null makes the caller record an error for
            // this branch.
            if (fehler == null || fehler.HatFehler())
            {
                LogSchreiber.SchreibeLogEintrag(LogLevel.Error, fehler == null ? string.Empty : fehler.ToString(), _ServerParameter.UserId, "IPOS");
                return null;
            }

            return _AuftragZuDispoBuchung;
        }

        private IList<Filterkriterium> _ErstelleFilterFuerFilialauftrag(string auftragsnummer)
        {
            return new List<Filterkriterium>
            {
                new Filterkriterium { Filtertyp = Filtertyp.UndVerknuepfung, Operator = Operator.Gleich, Tabellenfeld = "bkop_key_lief", Wert = _BuchungsParameter.KeyLief },
                new Filterkriterium { Filtertyp = Filtertyp.UndVerknuepfung, Operator = Operator.Gleich, Tabellenfeld = "bkop_filialauftrag", Wert = 1 },
                new Filterkriterium { Filtertyp = Filtertyp.UndVerknuepfung, Operator = Operator.Like, Tabellenfeld = "bkop_Auftragsnr", Wert = auftragsnummer.PasseAnFuerInSuche() }
            };
        }

        private Bkop _ErstelleNeuenFilialauftragUndSpeichere(string neueAuftragsnummer)
        {
            var neuerAuftrag = _ErstelleNeuenAuftrag(_ServerParameter, neueAuftragsnummer, _BuchungsParameter.KeyLief);

            var ergebnis = _BkopService.Speichere(_ServerParameter, neuerAuftrag);
            // Only a non-null result without errors returns the header; otherwise the error is
            // logged and null signals failure to the caller.
            if (ergebnis != null && !ergebnis.HatFehler())
            {
                return neuerAuftrag;
            }

            LogSchreiber.SchreibeLogEintrag(LogLevel.Error, ergebnis == null ? string.Empty : ergebnis.ToString(), _ServerParameter.UserId, "IPOS");
            return null;
        }

        private Bkop _ErstelleNeuenAuftrag(ServerParameter parameter, string auftragsnummer, int keyLief)
        {
            var neuerAuftrag = new Bkop();

            neuerAuftrag.bkop_mandant = parameter.Mandant;
            // Marked as an open, new branch order for the given supplier; bkop_beig, season, vert
            // and memo are copied from the dispo order.
            neuerAuftrag.bkop_bestart = (byte)BkopBestart.FurFiliale;
            neuerAuftrag.bkop_bestellt = DatumsBereitsteller.Jetzt();
            neuerAuftrag.bkop_statusbest = (byte)BkopStatusbest.Neu;
            neuerAuftrag.bkop_statuswe = (byte)BkopStatuswe.Offen;
            neuerAuftrag.bkop_key_lief = keyLief;
            neuerAuftrag.bkop_beig = _AuftragZuDispoBuchung.bkop_beig;
            neuerAuftrag.bkop_key_saison = _AuftragZuDispoBuchung.bkop_key_saison;
            neuerAuftrag.bkop_auftragsnr = auftragsnummer;
            neuerAuftrag.bkop_key_vert = _AuftragZuDispoBuchung.bkop_key_vert;
            neuerAuftrag.bkop_filialauftrag = true;
            neuerAuftrag.bkop_memo = _AuftragZuDispoBuchung.bkop_memo;
            neuerAuftrag.Status = ElementStatus.NichtVeraendert;

            return neuerAuftrag;
        }

        private BuchungDispoPlus _ErstelleBuchungFuerDieFiliale(IBuchungDispoPlus buchungen, Bkop bkop, IList<BuchungDispoPlusPosition> positionen)
        {
            var filialBuchung = new BuchungDispoPlus();

            filialBuchung.KeyAgru = buchungen.KeyAgru;
            filialBuchung.KeyAaus = buchungen.KeyAaus;
            filialBuchung.Liefertermin = buchungen.Liefertermin;
            // Order number and vert come from the branch header; the other header values come from
            // the incoming booking, and the positions are only this branch's group.
            filialBuchung.Bestellnummer = bkop.bkop_bestnr;
            filialBuchung.Waehrung = buchungen.Waehrung;
            filialBuchung.Katalognummer = buchungen.Katalognummer;
            filialBuchung.KeyVert = bkop.bkop_key_vert;
            filialBuchung.Warengruppe = buchungen.Warengruppe;
            filialBuchung.Einkaufskonditionen = buchungen.Einkaufskonditionen;
            filialBuchung.Parameter = _ServerParameter;
            filialBuchung.Positionen = positionen;

            return filialBuchung;
        }
    }
}
