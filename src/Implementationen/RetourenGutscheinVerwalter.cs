/*
 * Creates a Guts voucher for one return record and can block such a voucher again. Erstelle checks
 * that the amount is positive, then loads options 6004 and 8002 and parses the voucher type from
 * 6004. It gets a number from the IRetourenGutscheinnummerErmittler, adding a suffix when bool
 * option 358 is set. The new Guts is saved, reloaded by its number to get its key, and that key
 * and amount are written onto the Rvwp. Sperre loads a voucher by key and mandant, marks it
 * blocked, saves it and then calls UpdateGutschein on the Rvwp with nulls. Steps share state
 * through instance fields and report problems by adding messages to the answer's Fehler instead of
 * throwing. Each step stops the chain once an error is present.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ElvoNex;
using ElvoNex.Datenzugriff;
using ElvoNex.Resourcen;
using GlobaleDefinitionen;

namespace Implementationen
{
    public class RetourenGutscheinVerwalter : IRetourenGutscheinVerwalter
    {
        private readonly IOptiService _OptiService;
        private readonly IRetourenGutscheinnummerErmittler _GutscheinnummerErmittler;
        private readonly IGutsService _GutsService;
        private readonly IRvwpService _RvwpService;
        private readonly IWinWaResourcenManager _WinWaResourcenManager;
        private readonly IGutscheinService _GutscheinImplementation;

        /// <summary>
        /// Per-call state for Erstelle. _Pruefe resets these three at the start of every call,
        /// before validation.
        /// </summary>
        private string _GutscheinNr;
        private int _KeyGutscheinArt;
        private RetourenGutscheinErstellenAntwort _RetourenGutscheinErstellenAntwort;

        /// <summary>
        /// Filled by _LadeOptionenFuerDenGutschein on each Erstelle call. Null when the option row
        /// is missing.
        /// </summary>
        private Opti _OptionFuerGutscheinart;
        private Opti _OptionFuerEinzweckGutschein;

        /// <summary>
        /// Wires the concrete service implementations. The second constructor accepts substitutes
        /// for each dependency.
        /// </summary>
        public RetourenGutscheinVerwalter()
            : this(
                new OptiImplementation(),
                new RetourenGutscheinnummerErmittler(),
                new GutsImplementation(),
                new RvwpImplementation(),
                new WinWaResourcenManager(),
                new GutscheinImplementation())
        { }

        public RetourenGutscheinVerwalter(
            IOptiService optiService, 
            IRetourenGutscheinnummerErmittler gutscheinnummerErmittler,
            IGutsService gutsService,
            IRvwpService rvwpService,
            IWinWaResourcenManager winWaResourcenManager,
            IGutscheinService gutscheinImplementation)
        {
            _OptiService = optiService;
            _GutscheinnummerErmittler = gutscheinnummerErmittler;
            _GutsService = gutsService;
            _RvwpService = rvwpService;
            _WinWaResourcenManager = winWaResourcenManager;
            _GutscheinImplementation = gutscheinImplementation;
        }

        /// <summary>
        /// Must run before Erstelle or Sperre so the four data services have database access. The
        /// resource manager and _GutscheinImplementation are not initialized here.
        /// </summary>
        public void InitialisereDbZugriff(IDbZugriff dbZugriff)
        {
            _OptiService.InitialisiereImplementation(dbZugriff);
            _GutsService.InitialisiereImplementation(dbZugriff);
            _RvwpService.InitialisiereImplementation(dbZugriff);
            _GutscheinnummerErmittler.InitialisiereDbZugriff(dbZugriff);
        }

        /// <summary>
        /// Returns the answer object held in the field. On any failure Fehler holds messages, and
        /// GutscheinNr and KeyGuts stay unset.
        /// </summary>
        public RetourenGutscheinErstellenAntwort Erstelle(ServerParameter parameter, int keyRvwp, decimal gutscheinwert)
        {
            if (!_Pruefe(parameter, keyRvwp, gutscheinwert))
            {
                return _RetourenGutscheinErstellenAntwort;
            }
            try
            {
                _Erstelle(parameter, keyRvwp, gutscheinwert);
            }
            catch (Exception ex)
            {
                _RetourenGutscheinErstellenAntwort.Fehler.Add(_WinWaResourcenManager["VorgangFehlgeschlagen"]);
                // A null parameter logs with an empty user id, so the logging call itself does not
                // fail.
                LogSchreiber.SchreibeException(ex, parameter == null ? string.Empty : parameter.UserId, "IPOS");
            }
            return _RetourenGutscheinErstellenAntwort;
        }

        private bool _Pruefe(ServerParameter parameter, int keyRvwp, decimal gutscheinwert)
        {
            // A fresh answer object keeps errors and results of an earlier call from leaking into
            // this one.
            _RetourenGutscheinErstellenAntwort = new RetourenGutscheinErstellenAntwort {Fehler = new FehlerObjekt()};
            _KeyGutscheinArt = 0;
            _GutscheinNr = string.Empty;

            return _PruefeGutscheinwert(gutscheinwert);
        }

        /// <summary>
        /// Zero and negative amounts are rejected before any database access. Example: 0 adds the
        /// error and Erstelle returns at once.
        /// </summary>
        private bool _PruefeGutscheinwert(decimal gutscheinwert)
        {
            if (gutscheinwert > 0)
            {
                return true;
            }
            _RetourenGutscheinErstellenAntwort.Fehler.Add(_WinWaResourcenManager["DerGutscheinwertMussGroeßerAls0Sein"]);
            return false;
        }

        /// <summary>
        /// Each check stops the chain early, so no voucher number is drawn when the type is
        /// unknown, and nothing is saved without a number.
        /// </summary>
        private void _Erstelle(ServerParameter parameter, int keyRvwp, decimal gutscheinwert)
        {
            _LadeOptionenFuerDenGutschein(parameter);
            _ErmittleRetoureGutscheinArt(parameter);
            if (_RetourenGutscheinErstellenAntwort.Fehler.HatFehler())
            {
                return;
            }
            _ErmittleGutscheinnummer(parameter);
            if (_RetourenGutscheinErstellenAntwort.Fehler.HatFehler())
            {
                return;
            }
            _ErstelleGutschein(parameter, keyRvwp, gutscheinwert);
        }

        private void _LadeOptionenFuerDenGutschein(ServerParameter parameter)
        {
            // One SelectIn query fetches both options. If several rows share an option value,
            // FirstOrDefault keeps the first.
            var optionen = _OptiService.HoleAlleFuerFilter(parameter, _ErstelleFilterFuerOptionen()).ToList();
            _OptionFuerGutscheinart = !optionen.Any()
                ? null
                : optionen.FirstOrDefault(o => o.opti_option == 6004);

            _OptionFuerEinzweckGutschein = !optionen.Any()
                ? null
                : optionen.FirstOrDefault(o => o.opti_option == 8002);
        }

        private void _ErmittleRetoureGutscheinArt(ServerParameter parameter)
        {
            // A missing option row or an empty value both count as "type not set".
            var gutscheinart = _OptionFuerGutscheinart == null
                ? string.Empty
                : _OptionFuerGutscheinart.opti_wert;
            if (string.IsNullOrEmpty(gutscheinart))
            {
                _RetourenGutscheinErstellenAntwort.Fehler.Add(_WinWaResourcenManager["GutscheinArtNichtFestgelegt"]);
                LogSchreiber.SchreibeLogEintrag(
                    LogLevel.Error,
                    "RetourenGutscheinVerwalter: Fehler Gutscheinart in Retoureneinstelleng nicht festgelegt.",
                    parameter.UserId,
                    "IPOS");
                    return;
            }
            // A numeric value such as "12" gives _KeyGutscheinArt 12. A non-numeric value adds the
            // error and leaves the key at 0.
            if (!int.TryParse(gutscheinart, out _KeyGutscheinArt))
            {
                _RetourenGutscheinErstellenAntwort.Fehler.Add(_WinWaResourcenManager["GutscheinArtNichtFestgelegt"]);
                LogSchreiber.SchreibeLogEintrag(
                    LogLevel.Error,
                    "RetourenGutscheinVerwalter: Fehler Gutscheinart in Retoureneinstelleng nicht festgelegt.",
                    parameter.UserId,
                    "IPOS");
                _KeyGutscheinArt = 0;
            }
        }

        private IList<Filterkriterium> _ErstelleFilterFuerOptionen()
        {
            // The option values are passed as the comma-separated list "6004, 8002" for the
            // SelectIn criterion.
            return Filterkriterium.FilterkriterienFuer(
                Filtertyp.Datenbank,
                Operator.SelectIn,
                "opti_option",
                string.Format("{0}, {1}", 6004, 8002));
        }

        private void _ErmittleGutscheinnummer(ServerParameter parameter)
        {
            // On success the returned FehlerObjekt carries the new number in
            // EingefuegterSchluessel. On failure a generic error is reported.
            var fehler = _GutscheinnummerErmittler.Ermittle(parameter);

            if (!fehler.HatFehler())
            {
                _GutscheinNr = fehler.EingefuegterSchluessel;
                _ErzeugeSuffixUndErweitereGutscheinnummer(parameter);
                return;
            }
            _RetourenGutscheinErstellenAntwort.Fehler.Add(_WinWaResourcenManager["VorgangFehlgeschlagen"]);
        }

        private void _ErzeugeSuffixUndErweitereGutscheinnummer(ServerParameter parameter)
        {
            // Option 358 is read as a bool. When false, the number from the ermittler is used
            // unchanged.
            var soll_gutscheinnummer_ergaenzt_werden = _OptiService.HoleBoolWert(parameter, 358);

            if (!soll_gutscheinnummer_ergaenzt_werden)
            {
                return;
            }
            var zusatz_gutscheinnr = _GutscheinImplementation.ErzeugeGutscheinnummernSuffix();

            // A null or empty suffix is ignored. Otherwise it is appended, e.g. number "1000" with
            // suffix "7" gives "10007".
            if (!string.IsNullOrEmpty(zusatz_gutscheinnr))
            {
                _GutscheinNr += zusatz_gutscheinnr;
            }
        }

        private void _ErstelleGutschein(ServerParameter parameter, int keyRvwp, decimal gutscheinwert)
        {
            // The Rvwp is only updated after the save succeeds, so a failed save leaves the return
            // record without a voucher reference.
            var neuerGutschein = _ErstelleNeuenGutschein(parameter, gutscheinwert);
            _SpeichereGutschein(parameter, neuerGutschein);
            if (_RetourenGutscheinErstellenAntwort.Fehler.HatFehler())
            {
                return;
            }
            _TrageGutscheinInTabelleRvwp(parameter, keyRvwp, neuerGutschein);
        }

        private Guts _ErstelleNeuenGutschein(ServerParameter parameter, decimal gutscheinwert)
        {
            // Builds the voucher with the type, number and amount gathered earlier and flags it
            // Neu. guts_mwst carries the option-8002 result.
            var neuerGutschein = new Guts
            {
                guts_mandant = parameter.Mandant,
                guts_key_guta = _KeyGutscheinArt,
                guts_nummer = _GutscheinNr,
                guts_key_fili = 0,
                guts_kasse = 0,
                guts_status = 2,
                guts_erzeugt = DatumsBereitsteller.Jetzt(),
                guts_gueltig_von = DatumsBereitsteller.Jetzt(),
                guts_betrag_erstellt = gutscheinwert,
                guts_betrag_eingeloest = 0,
                guts_fuer_verkauf = false,
                guts_erzeugt_von = parameter.Editor,
                guts_editor = parameter.Editor,
                guts_editdat = DatumsBereitsteller.Jetzt(),
                guts_mwst = _IstEinzweckgutscheinVerwendet(),
                guts_verkauft = DatumsBereitsteller.Jetzt(),
                guts_gutscheintyp = 1, 
                Status = ElementStatus.Neu
            };
            return neuerGutschein;
        }

        private bool _IstEinzweckgutscheinVerwendet()
        {
            // True only when option 8002 exists and its value is exactly "1". Values such as
            // "true" or " 1" give false.
            var mwst = _OptionFuerEinzweckGutschein != null && _OptionFuerEinzweckGutschein.opti_wert == "1";
            return mwst;
        }

        private void _SpeichereGutschein(ServerParameter parameter, Guts gutschein)
        {
            var fehler = _GutsService.Speichere(parameter, gutschein);

            if (fehler.HatFehler())
            {
                _RetourenGutscheinErstellenAntwort.Fehler.Add(_WinWaResourcenManager["VorgangFehlgeschlagen"]);
            }
        }

        private void _TrageGutscheinInTabelleRvwp(ServerParameter parameter, int keyRvwp, Guts neuerGutschein)
        {
            // The voucher is reloaded by number, and guts_key_guts and guts_betrag_erstellt come
            // from that stored record rather than from the object that was saved.
            var gutschein = _LadeGutscheinFuer(parameter, neuerGutschein.guts_nummer);
            if (gutschein == null)
            {
                _RetourenGutscheinErstellenAntwort.Fehler.Add(_WinWaResourcenManager["VorgangFehlgeschlagen"]);
                return;
            }
            // Writes the voucher key and amount onto the Rvwp and passes 0 as antwortart.
            var fehler = _AktualisiereRetoureFuer(parameter, keyRvwp, gutschein.guts_key_guts, gutschein.guts_betrag_erstellt, 0);
            if (fehler.HatFehler())
            {
                _RetourenGutscheinErstellenAntwort.Fehler.Add(_WinWaResourcenManager["VorgangFehlgeschlagen"]);
                return;
            }

            // The answer's number and key are filled only after both the save and the Rvwp update
            // succeed.
            _RetourenGutscheinErstellenAntwort.GutscheinNr = neuerGutschein.guts_nummer;
            _RetourenGutscheinErstellenAntwort.KeyGuts = gutschein.guts_key_guts;
        }

        private FehlerObjekt _AktualisiereRetoureFuer(ServerParameter parameter, int keyRvwp, int? gutsKeyGuts, decimal? gutsBetragErstellt, byte? antwortart)
        {
            return _RvwpService.UpdateGutschein(parameter, keyRvwp, gutsKeyGuts, gutsBetragErstellt, antwortart);
        }

        /// <summary>
        /// Resets the answer object so earlier errors do not carry over. Only its Fehler part is
        /// returned to the caller.
        /// </summary>
        public FehlerObjekt Sperre(ServerParameter parameter,int keyRvwp, int keyGuts)
        {
            _RetourenGutscheinErstellenAntwort = new RetourenGutscheinErstellenAntwort { Fehler = new FehlerObjekt() };
            
            try
            {
                _Sperre(parameter, keyRvwp, keyGuts);
            }
            catch (Exception ex)
            {
                _RetourenGutscheinErstellenAntwort.Fehler.Add(_WinWaResourcenManager["VorgangFehlgeschlagen"]);
                LogSchreiber.SchreibeException(ex, parameter == null ? string.Empty : parameter.UserId, "IPOS");
            }

            return _RetourenGutscheinErstellenAntwort.Fehler;
        }

        private void _Sperre(ServerParameter parameter, int keyRvwp, int keyGuts)
        {
            var gutschein = _LadeGutscheinFuer(parameter, keyGuts);
            if (gutschein == null)
            {
                _RetourenGutscheinErstellenAntwort.Fehler.Add(_WinWaResourcenManager["VorgangFehlgeschlagen"]);
                return;
            }
            // A voucher that already has guts_gesperrt set is left alone. The call returns without
            // error and the Rvwp is not touched.
            if (_RetourenGutscheinErstellenAntwort.Fehler.HatFehler() || gutschein.guts_gesperrt != null)
            {
                return;
            }

            // Sets block time, editor, status 4 and aktion 6, then marks the voucher Verändert so
            // the save writes these changes.
            gutschein.guts_gesperrt = DatumsBereitsteller.Jetzt();
            gutschein.guts_gesperrt_von = parameter.Editor;
            gutschein.guts_editor = parameter.Editor;
            gutschein.guts_editdat = DatumsBereitsteller.Jetzt();
            gutschein.guts_status = 4;
            gutschein.guts_aktion = 6;
            gutschein.Status = ElementStatus.Verändert;

            _SpeichereGutschein(parameter, gutschein);

            if (_RetourenGutscheinErstellenAntwort.Fehler.HatFehler())
            {
                return;
            }
            // Runs only after a successful save, and calls UpdateGutschein with null key, amount
            // and antwortart for the Rvwp.
            var fehler = _AktualisiereRetoureFuer(parameter, keyRvwp, null, null, null);
            if (fehler.HatFehler())
            {
                _RetourenGutscheinErstellenAntwort.Fehler.Add(_WinWaResourcenManager["VorgangFehlgeschlagen"]);
            }

            return;
        }

        /// <summary>
        /// Lookup by voucher number. When nothing is found it logs the number and returns null, and
        /// the caller adds the user-facing error.
        /// </summary>
        private Guts _LadeGutscheinFuer(ServerParameter parameter, string gutsNummer)
        {
            var gutschein = _GutsService.Hole(parameter, gutsNummer);
            if (gutschein != null)
            {
                return gutschein;
            }
            LogSchreiber.SchreibeLogEintrag(
                    LogLevel.Error,
                    string.Format("RetourenGutscheinVerwalter: Gutschein (GutscheinNr.: {0}) nicht gefunden.", gutsNummer),
                    parameter.UserId,
                    "IPOS");
            return null;
        }

        /// <summary>
        /// Lookup by key within the caller's mandant. If the filter returns several rows, the first
        /// is used.
        /// </summary>
        private Guts _LadeGutscheinFuer(ServerParameter parameter, int keyGuts)
        {
            var gutscheine = _GutsService.HoleAlleFuerFilter(parameter, _ErstelleFilterFuerGutschein(parameter, keyGuts));
            if (gutscheine != null && gutscheine.Any())
            {
                return gutscheine.First();
            }
            LogSchreiber.SchreibeLogEintrag(
                    LogLevel.Error,
                    string.Format("RetourenGutscheinVerwalter: Gutschein (KeyGuts: {0}) nicht gefunden.", keyGuts),
                    parameter.UserId,
                    "IPOS");
            return null;
        }

        /// <summary>
        /// Builds two equality criteria, so a voucher belonging to another mandant is not found
        /// even when the key matches.
        /// </summary>
        private IList<Filterkriterium> _ErstelleFilterFuerGutschein(ServerParameter parameter, int keyGuts)
        {
            var filter = Filterkriterium.FilterkriterienFuer(Filtertyp.Datenbank, Operator.Gleich, "guts_mandant", parameter.Mandant);
            filter.Add(Filterkriterium.FilterkriteriumFuer(Filtertyp.Datenbank, Operator.Gleich, "guts_key_guts", keyGuts));

            return filter;
        }
    }
}
