/*
 * Serves the price module's actions over a WCF-style service interface: reading and deleting
 * action heads (Pmak), fetching articles for an action, loading and saving reduction matrices, and
 * saving or closing a whole action. Each operation hands off to an injected collaborator, and most
 * of them catch exceptions, log them through LogSchreiber and return an empty collection, an error
 * object or null instead of throwing. Saving runs in a fixed order: adjust the head status, save
 * the head, then save or copy the positions, and run the date booking only if nothing failed.
 * Closing sets status 7, runs that same save path and then calls the closing executor.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.ServiceModel;
using ElvoNex;
using ElvoNex.Datenzugriff;
using GlobaleDefinitionen;

namespace Implementationen
{
    public class PmaAktionImplementation : ImplementationenBasis<PmaAktion, IPmaAktionMapper>, IPmaAktionService
    {
        /// <summary>
        /// Head-record service, used here to read, delete and save Pmak heads.
        /// </summary>
        private readonly IPmakService _PmakService;
        /// <summary>
        /// Position service, used to find the highest position key of an action, copy positions
        /// between actions and save a position list.
        /// </summary>
        private readonly IPmapService _PmapService;
        /// <summary>
        /// Read only by _HoleIposNl, to fetch boolean option 5004.
        /// </summary>
        private readonly IOptiService _OptiService;

        /// <summary>
        /// Runs the article queries, either for new articles or for articles already stored in an
        /// action.
        /// </summary>
        private readonly IPmaArtikelHoler _PmaArtikelHoler;
        /// <summary>
        /// Builds the query parameters from an action, an article group key and the flag from
        /// _HoleIposNl.
        /// </summary>
        private readonly IPmaArtikelParameterErsteller _PmaArtikelParameterErsteller;
        /// <summary>
        /// Post-processes fetched article results against the action they were fetched for.
        /// </summary>
        private readonly IPmaArtikelErgebnisNachbearbeiter _ArtikelErgebnisNachbearbeiter;
        private readonly IReduzierungsMatrixImplementation _ReduzierungsMatrixService;

        /// <summary>
        /// Runs the closing booking in SchliesseAktionAb once the action has been saved.
        /// </summary>
        private readonly IAusfuehrerPmaAktionAbschluss _AusfuehrerPmaAktionAbschluss;
        /// <summary>
        /// Runs the date booking in _AktualisiereDatum after a head's dates have changed.
        /// </summary>
        private readonly IAusfuehrerPmaAktionSpeichern _AusfuehrerPmaAktionSpeichern;

        /// <summary>
        /// Stores every collaborator as given, with no null checks, so a missing dependency shows
        /// up only when an operation first uses it.
        /// </summary>
        public PmaAktionImplementation(IPmaAktionMapper mapper, IPmakService pmakService, IPmapService pmapService, IPmaArtikelParameterErsteller pmaArtikelParameterErsteller, IPmaArtikelErgebnisNachbearbeiter artikelErgebnisNachbearbeiter
            , IReduzierungsMatrixImplementation reduzierungsMatrixImplementation, IAusfuehrerPmaAktionAbschluss ausfuehrerPmaAktionAbschluss
            , IOptiService optiService, IPmaArtikelHoler pmaArtikelHoler, IAusfuehrerPmaAktionSpeichern ausfuehrerPmaAktionSpeichern) : base(mapper)
        {
            _PmakService = pmakService;
            _PmapService = pmapService;
            _PmaArtikelParameterErsteller = pmaArtikelParameterErsteller;
            _ArtikelErgebnisNachbearbeiter = artikelErgebnisNachbearbeiter;
            _ReduzierungsMatrixService = reduzierungsMatrixImplementation;
            _AusfuehrerPmaAktionAbschluss = ausfuehrerPmaAktionAbschluss;
            _OptiService = optiService;
            _PmaArtikelHoler = pmaArtikelHoler;
            _AusfuehrerPmaAktionSpeichern = ausfuehrerPmaAktionSpeichern;
        }

        /// <summary>
        /// Lets the class be created without arguments by wiring each dependency to its concrete
        /// implementation.
        /// </summary>
        public PmaAktionImplementation() : this(new PmaAktionMapper(), new PmakImplementation(),  new PmapImplementation(), new PmaArtikelParameterErsteller(), new PmaArtikelErgebnisNachbearbeiter() 
            , new ReduzierungsMatrixImplementation(), new AusfuehrerPmaAktionAbschluss(), new OptiImplementation(),  new PmaArtikelHoler(), 
            new AusfuehrerPmaAktionSpeichern())
        {
        }

        /// <summary>
        /// Returns a new empty collection and ignores the parameter, so no data is read here.
        /// </summary>
        public override ObservableCollection<PmaAktion> HoleAlle(ServerParameter parameter)
        {
            return new ObservableCollection<PmaAktion>();
        }

        [OperationBehavior(Impersonation = ImpersonationOption.Allowed)]
        public ObservableCollection<Pmak> HoleAlleKopfdaten(ServerParameter serverParameter)
        {
            // A failure is logged under "Preismodul" and turned into an empty collection, so the
            // client sees the same result as for an action list with no entries.
            try
            {
                return _PmakService.HoleAlleKopfdaten(serverParameter);
            }
            catch (Exception ex)
            {
                LogSchreiber.SchreibeException(ex, serverParameter.UserId, "Preismodul");
                return new ObservableCollection<Pmak>();
            }
        }

        [OperationBehavior(Impersonation = ImpersonationOption.Allowed)]
        public ObservableCollection<Pmak> HoleAlleNichtAbgelaufendenKopfdaten(ServerParameter serverParameter)
        {
            try
            {
                return _PmakService.HoleAlleNichtAbgelaufendenKopfdaten(serverParameter);
            }
            catch (Exception ex)
            {
                LogSchreiber.SchreibeException(ex, serverParameter.UserId, "Preismodul");
                return new ObservableCollection<Pmak>();
            }
        }

        [OperationBehavior(Impersonation = ImpersonationOption.Allowed)]
        public ObservableCollection<Pmak> HoleAlleAbgelaufendenKopfdaten(ServerParameter serverParameter)
        {
            try
            {
                return _PmakService.HoleAlleAbgelaufendenKopfdaten(serverParameter);
            }
            catch (Exception ex)
            {
                LogSchreiber.SchreibeException(ex, serverParameter.UserId, "Preismodul");
                return new ObservableCollection<Pmak>();
            }
        }

        [OperationBehavior(Impersonation = ImpersonationOption.Allowed)]
        public Pmak HoleKopfFuer(ServerParameter serverParameter, int keyPmak)
        {
            try
            {
                // The service returns a collection even for a single key.
                var kopf = _PmakService.HoleKopfFuer(serverParameter, keyPmak);
                // A null or empty result becomes a new default Pmak rather than null; if there are
                // several matches, only the first is returned.
                if (kopf == null || kopf.Any() == false)
                {
                    return new Pmak();
                }
                return kopf.FirstOrDefault();
            }
            catch (Exception ex)
            {
                LogSchreiber.SchreibeException(ex,  serverParameter.UserId, "Preismodul");
                return new Pmak();
            }
        }

        [OperationBehavior(Impersonation = ImpersonationOption.Allowed)]
        public FehlerObjekt LoescheKopf(ServerParameter serverParameter, Pmak kopf)
        {
            // There is no try/catch here, so exceptions from the head service reach the caller
            // instead of being logged.
            return _PmakService.Loesche(serverParameter, kopf);
        }

        [OperationBehavior(Impersonation = ImpersonationOption.Allowed)]
        public PreismodulArtikelErgebnis HolePreismodulArtikel(ServerParameter serverParameter, Pmak aktion)
        {
            try
            {
                // The parameters come from the action and the option flag, and the articles are
                // fetched as new ones and then post-processed against the same action.
                var parameter = _ErstelleParameter(serverParameter, aktion);
                var ergebnis = _PmaArtikelHoler.HoleNeueArtikel(serverParameter, parameter);
                return _ArtikelErgebnisNachbearbeiter.Bearbeite(aktion, ergebnis);
            }
            catch (Exception ex)
            {
                // Checked so that logging inside the catch cannot throw a second exception on a
                // null parameter.
                if (serverParameter != null)
                {
                    LogSchreiber.SchreibeException(ex, serverParameter.UserId, "Preismodul");
                }

                return
                    new PreismodulArtikelErgebnis
                    {
                        Daten = new List<PreismodulArtikel>(),
                        Fehler = new FehlerObjekt("Fehler beim Artikel holen.", null, FehlerNummer.Kein)
                    };
            }
        }

        [OperationBehavior(Impersonation = ImpersonationOption.Allowed)]
        public PreismodulArtikelErgebnis LadeDeaktivierteArtikelNach(ServerParameter serverParameter, Pmak aktion)
        {
            try
            {
                // Unlike HolePreismodulArtikel, this fetches articles already stored with the
                // action, using parameters aimed at deactivated ones.
                var iposNl = _HoleIposNl(serverParameter);
                var parameter = _PmaArtikelParameterErsteller.ErstelleParameterFuerDeaktivierteArtikel(aktion, iposNl);
                var ergebnis = _PmaArtikelHoler.HoleVorhandenenArtikel(serverParameter, parameter);
                return _ArtikelErgebnisNachbearbeiter.Bearbeite(aktion, ergebnis);
            }
            catch (Exception ex)
            {
                LogSchreiber.SchreibeException(ex, serverParameter == null  ? string.Empty : serverParameter.UserId, "Preismodul");
                return new PreismodulArtikelErgebnis
                    {
                        Daten = new List<PreismodulArtikel>(),
                        Fehler = new FehlerObjekt("Fehler beim Nachladen der deaktivierten Artikel.", null, FehlerNummer.Kein)
                    };
            }
        }

        [OperationBehavior(Impersonation = ImpersonationOption.Allowed)]
        public PreismodulArtikelErgebnis HoleEinzelnenArtikel(ServerParameter serverParameter, Pmak aktion, int keyAgru, int maxKeyPmap)
        {
            try
            {
                var iposNl = _HoleIposNl(serverParameter);
                var parameter = _PmaArtikelParameterErsteller.ErstelleParameterAusPmakUndKeyAgru(aktion, keyAgru, iposNl);
                var ergebnis = _PmaArtikelHoler.HoleVorhandenenArtikel(serverParameter,  parameter);
                // If the article group is already part of the action, it is returned as fetched,
                // without post-processing.
                if (ergebnis.Daten.Any())
                {
                    return ergebnis;
                }

                // Otherwise the article is fetched as a new one, without the action key, and
                // receives a fresh position key.
                var parameterNeu = _PmaArtikelParameterErsteller.ErstelleParameterAusKeyAgruOhneKeyPmak(aktion, keyAgru, iposNl);
                var ergebnisNeu = _PmaArtikelHoler.HoleNeueArtikel(serverParameter,  parameterNeu);
                var maxKeyPmapInAktionen = _PmapService.ErmittleMaxKeyPmap(serverParameter, aktion);
                // The next key is taken from whichever is larger, the stored maximum or the
                // caller's maximum; for example, with 15 stored and 12 passed in, the added
                // article gets 16.
                var maxKeyPmapTmp = maxKeyPmapInAktionen > maxKeyPmap ? maxKeyPmapInAktionen : maxKeyPmap;
                _ArtikelErgebnisNachbearbeiter.BearbeiteHinzugefuegteArtikel(aktion, ergebnisNeu, maxKeyPmapTmp + 1);

                return ergebnisNeu;
            }
            catch (Exception ex)
            {
                LogSchreiber.SchreibeException(ex, serverParameter == null  ? string.Empty : serverParameter.UserId, "IPOS");
                // On failure this returns null rather than an error result, so callers must check
                // for null.
                return null;
            }
        }

        [OperationBehavior(Impersonation = ImpersonationOption.Allowed)]
        public ObservableCollection<PreisAenderungsMatrix> HoleReduzierungsMatrixListe(ServerParameter serverParameter, ReduzierungsMatrixTyp typ)
        {
            try
            {
                return _ReduzierungsMatrixService.LadeListe(serverParameter, typ);
            }
            catch (Exception ex)
            {
                LogSchreiber.SchreibeException(ex, serverParameter.UserId, "Reduzierungsmatrix");
            }

            // Reached only after a logged exception; callers get null instead of a list.
            return null;
        }

        [OperationBehavior(Impersonation = ImpersonationOption.Allowed)]
        public FehlerObjekt SpeichereMatrixListe(ServerParameter serverParameter, ObservableCollection<PreisAenderungsMatrix> liste, ReduzierungsMatrixTyp typ)
        {
            try
            {
                return _ReduzierungsMatrixService.SpeicherListe(serverParameter, liste, typ);
            }
            catch (Exception ex)
            {
                LogSchreiber.SchreibeException(ex, serverParameter.UserId, "Reduzierungsmatrix");
            }

            // Reached only after a logged exception, and reported as a severe error.
            return new FehlerObjekt(FehlerNummer.SchwererFehler);
        }


        [OperationBehavior(Impersonation = ImpersonationOption.Allowed)]
        public PreismodulArtikelErgebnis HolePreismodulVorhandeneAktionArtikel(ServerParameter serverParameter, Pmak aktion)
        {
            try
            {
                // Thrown here so that a null action ends up in the catch and comes back as an
                // error result instead of a NullReferenceException.
                if (aktion == null)
                {
                    throw new ArgumentNullException("aktion");
                }
                // The copy carries only the key and the von/bis dates, so the parameter builder
                // sees nothing else from the incoming action.
                var pmak = new Pmak { pmak_key_pmak = aktion.pmak_key_pmak, pmak_von = aktion.pmak_von, pmak_bis = aktion.pmak_bis };
                var parameter = _ErstelleParameter(serverParameter, pmak);
                // Narrows the query to positions without a deletion date; the leading space keeps
                // the appended clause apart from the existing Where text.
                parameter.Where += " AND pmap_deldat IS NULL ";
                var ergebnis = _PmaArtikelHoler.HoleVorhandenenArtikel(serverParameter, parameter);
                return _ArtikelErgebnisNachbearbeiter.Bearbeite(aktion, ergebnis);
            }
            catch (Exception ex)
            {
                if (serverParameter != null)
                {
                    LogSchreiber.SchreibeException(ex, serverParameter.UserId, "Preismodul");
                }

                return
                    new PreismodulArtikelErgebnis
                    {
                        Daten = new List<PreismodulArtikel>(),
                        Fehler = new FehlerObjekt("Fehler beim Artikel für vorhandene Aktion holen.", null, FehlerNummer.Kein)
                    };
            }
        }

        /// <summary>
        /// Shared by HolePreismodulArtikel and HolePreismodulVorhandeneAktionArtikel, so both read
        /// the option flag in the same way.
        /// </summary>
        private PreismodulArtikelHolenParameter _ErstelleParameter(ServerParameter serverParameter, Pmak aktion)
        {
            var iposNl = _HoleIposNl(serverParameter);
            var parameter = _PmaArtikelParameterErsteller.ErstelleParameterAus(aktion, iposNl);
            return parameter;
        }

        [OperationBehavior(Impersonation = ImpersonationOption.Allowed)]
        public FehlerObjekt SpeichereAktion(ServerParameter serverParameter, PmaAktion aktion, int keyPmakKopieVon)
        {
            try
            {
                return _Speichere(serverParameter, aktion, keyPmakKopieVon);

            }
            catch (Exception ex)
            {
                LogSchreiber.SchreibeException(ex, serverParameter == null ? string.Empty : serverParameter.UserId, "IPOS");
                return new FehlerObjekt(FehlerNummer.SchwererFehler);
            }
        }

        private FehlerObjekt _Speichere(ServerParameter parameter, PmaAktion aktion, int keyPmakKopieVon)
        {
            // Runs before the head is saved, so the stored head already carries the adjusted
            // status.
            _AktualisiereKopfStatus(aktion, keyPmakKopieVon);
            // Captured before the head is saved, so the decision about the date booking uses the
            // value as it was when the call began.
            var datumZuErneuerung = aktion.Kopf.HatSichDasDatumVeraendert;
            var erg = _SpeichereKopf(parameter, aktion.Kopf);
            // If saving the head fails, no positions are saved or copied.
            if (erg.HatFehler())
            {   
                return erg;
            }

            // A source key of 0 means the action's own positions are saved; any other key copies
            // that action's positions onto the key this head holds after saving.
            if (keyPmakKopieVon == 0)
            {
                erg.AddRange(_SpeicherePositionen(aktion, parameter));
            }
            else
            {
                erg.AddRange(_PmapService.KopierePositionen(parameter, keyPmakKopieVon, aktion.Kopf.pmak_key_pmak));
            }

            if (!erg.HatFehler())
            {   
                // Runs only when the head and the positions were saved without error, and its
                // result replaces erg rather than being appended to it.
                if (datumZuErneuerung)
                {
                    erg = _AktualisiereDatum(parameter, aktion.Kopf);
                }
            }

            return erg;
        }

        private void _AktualisiereKopfStatus(PmaAktion aktion, int keyPmakKopieVon)
        {
            // A new head (status 0) that already has positions moves to status 5.
            if (aktion.Kopf.pmak_status == 0 && aktion.Positionen != null && aktion.Positionen.Any())
            {
                aktion.Kopf.pmak_status = 5;
            }

            // Checked after the first rule, so it fires only if status is still 0; for example,
            // status 0 with three positions and a copy source of 42 ends at 5, not at
            // Aenderungsauftrag.
            if (aktion.Kopf.pmak_status == 0 && keyPmakKopieVon != 0)
            {
                aktion.Kopf.SetzeStatus( PmaAktionStatus.Aenderungsauftrag );
            }
        }

        [OperationBehavior(Impersonation = ImpersonationOption.Allowed)]
        public FehlerObjekt SpeichereKopf(ServerParameter serverParameter, Pmak kopf)
        {
            try
            {

                // Follows the same order as the end of _Speichere, except that the date-booking
                // result is appended to erg with AddRange instead of replacing it.
                var erg = _SpeichereKopf(serverParameter, kopf);
                if (!erg.HatFehler())
                {
                    if (kopf.HatSichDasDatumVeraendert)
                    {
                        erg.AddRange(_AktualisiereDatum(serverParameter, kopf));
                    }    
                }

                return erg;
            }
            catch (Exception ex)
            {
                LogSchreiber.SchreibeException(ex, serverParameter == null ? string.Empty : serverParameter.UserId, "IPOS");
                return new FehlerObjekt(FehlerNummer.SchwererFehler);
            }
        }

        private FehlerObjekt _SpeichereKopf(ServerParameter serverParameter, Pmak kopf)
        {
            try
            {

                // Wrapped in its own try/catch so that both save paths get a SchwererFehler result
                // instead of an exception when the head save throws.
                var result = _PmakService.Speichere(serverParameter, kopf);
                return result;
            }
            catch (Exception ex)
            {
                LogSchreiber.SchreibeException(ex, serverParameter == null ? string.Empty : serverParameter.UserId, "IPOS");
                return new FehlerObjekt(FehlerNummer.SchwererFehler);
            }
        }

        private FehlerObjekt _AktualisiereDatum(ServerParameter serverParameter, Pmak kopf)
        {
            // Only the end date counts as changed when bis differs from its original and von does
            // not; for example, if only bis moves, the flag becomes 1, but if von also moves, it
            // is 0.
            var bisDatumIstNeuGenug = kopf.OriginalPmakBis != kopf.pmak_bis && kopf.OriginalPmakVon == kopf.pmak_von;

            var paramBuchung = new PmaAktionSpeichernParameter
                {
                    Aktion = kopf.pmak_key_pmak,
                    Mandant = (byte)serverParameter.Mandant,
                    NurBisDatum = bisDatumIstNeuGenug ? (byte) 1 : (byte) 0,
                };

            // The booking call does all the work; its Buchungsfehler is read without a null check
            // on the result.
            var ergAbschlussDruck = _AusfuehrerPmaAktionSpeichern.Execute(serverParameter, paramBuchung);
            if (ergAbschlussDruck.Buchungsfehler.HatFehler() == false)
            {
                // After a successful booking, the original dates are reset to the current ones, so
                // the next comparison starts from the values just booked.
                kopf.OriginalPmakBis = kopf.pmak_bis;
                kopf.OriginalPmakVon = kopf.pmak_von;
            }

            return ergAbschlussDruck.Buchungsfehler;
        }

        private FehlerObjekt _SpeicherePositionen(PmaAktion aktion, ServerParameter parameter)
        {
            // Keys are filled in only when the head has a key and every position still has key 0;
            // if even one position is already keyed, none of them are changed.
            if (aktion.Kopf.pmak_key_pmak != 0)
            {
                if (aktion.Positionen.All(p => ((Pmap)p).pmap_key_pmak == 0))
                {
                    _TrageKeyPmakInPositioneEin(aktion.Kopf.pmak_key_pmak, aktion);
                }
            }

            return _PmapService.SpeichereListe(parameter, _ErstellePositionenAus(aktion));
        }

        private static IList<Pmap> _ErstellePositionenAus(PmaAktion aktion)
        {
            // Cast throws InvalidCastException if a position is not a Pmap, and the catch of the
            // public caller then turns that into a severe error.
            return aktion.Positionen.Cast<Pmap>().ToList();
        }

        private void _TrageKeyPmakInPositioneEin(int keyPmak, PmaAktion aktion)
        {
            aktion.TrageKeyPmakInPositionenEin(keyPmak);
        }

        [OperationBehavior(Impersonation = ImpersonationOption.Allowed)]
        public FehlerObjekt SchliesseAktionAb(ServerParameter serverParameter, PmaAktion aktion, int keyPmakKopieVon, 
            string etikettenTyp, bool druckJobErstellen, bool neuerDruckJob)
        {
            try
            {
                // Set before saving because _AktualisiereKopfStatus changes only status 0, so the
                // head is stored with status 7.
                aktion.Kopf.pmak_status = 7;
                var ergSpeichern = _Speichere(serverParameter, aktion, keyPmakKopieVon);
                // A failed save stops the operation before the closing booking runs.
                if (ergSpeichern != null && ergSpeichern.HatFehler())
                {
                    return ergSpeichern;
                }
                
                var paramBuchung = new PmaAktionAbschlussParameter
                {
                    Mandant = (byte)serverParameter.Mandant,
                    Aktion = aktion.Kopf.pmak_key_pmak,
                    EtikettenTyp = etikettenTyp,
                    DruckJobErstellen = druckJobErstellen,
                    NeuerDruckJob = neuerDruckJob
                };
                
                var ergAbschlussDruck = _AusfuehrerPmaAktionAbschluss.Execute(serverParameter, paramBuchung);
                // A null result from the executor counts as success, and the operation then
                // returns a new FehlerObjekt.
                if (ergAbschlussDruck != null && ergAbschlussDruck.Buchungsfehler.HatFehler())
                {
                    return ergAbschlussDruck.Buchungsfehler;
                }

                return new FehlerObjekt();
            }
            catch (Exception ex)
            {
                LogSchreiber.SchreibeException(ex, serverParameter == null ? string.Empty : serverParameter.UserId, "IPOS");
                return new FehlerObjekt(FehlerNummer.SchwererFehler);
            }
        }

        private bool _HoleIposNl(ServerParameter serverParameter)
        {
            try
            {
                // Reads the boolean option 5004, which the parameter builders receive as iposNl.
                return _OptiService.HoleBoolWert(serverParameter, 5004);
            }
            catch (Exception ex)
            {
                LogSchreiber.SchreibeException(ex, serverParameter == null ? string.Empty : serverParameter.UserId, "IPOS");
                // On failure the flag falls back to false, so the article queries still run
                // instead of failing.
                return false;
            }
        }
    }
}
