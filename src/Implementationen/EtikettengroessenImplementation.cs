/*
 * Loads and saves label sizes for an article group key and a variant byte key. Loading goes
 * through the injected mapper. Saving writes two row sets: first each label property entry is
 * checked, then the save preparer cleans the submitted sizes, then Aetg rows are built and written
 * from the cleaned sizes, and finally Etgr rows are built and written per property entry. Each
 * public method first sets the culture from the request language so resource texts come out
 * localized. HoleEtikettengroessen and SpeichereEtikettengroessen turn exceptions into Ergebnis
 * results instead of throwing.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.ServiceModel;
using ElvoNex;
using ElvoNex.Datenzugriff;
using ElvoNex.Resourcen;
using ElvoNex.Tools;
using GlobaleDefinitionen;
using GlobaleDefinitionen.Extensions;
using GlobaleDefinitionen.Interfaces;
using ViewModels.SL.Artikelverwaltung;

namespace Implementationen
{
    public class EtikettengroessenImplementation : ImplementationenBasis<Etikettengroessen, IEtikettengroessenMapper>, IEtikettengroessenService, IImplementation<Etikettengroessen>
    {
        /// <summary>
        /// Mapper for the Etgr rows: existence checks, filtered reads and the final list save.
        /// </summary>
        private readonly IEtgrMapper _EtgrMapper;
        /// <summary>
        /// Mapper for the Aetg rows, which link sizes to the group and variant keys.
        /// </summary>
        private readonly IAetgMapper _AetgMapper;
        private readonly IWinWaResourcenManager _WinWaResourcenManager;
        private readonly IEtikettengroessenSpeicherVorbereiter _EtikettengroessenSpeicherVorbereiter;
        
        /// <summary>
        /// In this constructor the Etgr and Aetg mappers are always created here and cannot be
        /// injected.
        /// </summary>
        public EtikettengroessenImplementation(IEtikettengroessenMapper mapper, IDbSessionFactory sessionFactory, IWinWaResourcenManager winWaResourcenManager, IEtikettengroessenSpeicherVorbereiter etikettengroessenSpeicherVorbereiter) : base(mapper, sessionFactory)
        {
            _WinWaResourcenManager = winWaResourcenManager;
            _EtikettengroessenSpeicherVorbereiter = etikettengroessenSpeicherVorbereiter;
            _EtgrMapper = new EtgrMapper();
            _AetgMapper = new AetgMapper();
        }

        /// <summary>
        /// The base class gets a null mapper, so Mapper is assigned afterwards in the body.
        /// </summary>
        public EtikettengroessenImplementation() : base((IEtikettengroessenMapper)null)
        {
            _EtikettengroessenSpeicherVorbereiter = new EtikettengroessenSpeicherVorbereiter();
            _WinWaResourcenManager = new WinWaResourcenManager();
            Mapper = new EtikettengroessenMapper();
            _EtgrMapper = new EtgrMapper();
            _AetgMapper = new AetgMapper();
        }

        /// <summary>
        /// This overload injects every collaborator, including the Etgr and Aetg mappers.
        /// </summary>
        public EtikettengroessenImplementation(IEtikettengroessenMapper mapper, IEtgrMapper egrMapper, IAetgMapper aetgMapper, IWinWaResourcenManager winWaResourcenManager, IEtikettengroessenSpeicherVorbereiter etikettengroessenSpeicherVorbereiter) : base(mapper)
        {
            Mapper = mapper;
            _EtgrMapper = egrMapper;
            _AetgMapper = aetgMapper;
            _WinWaResourcenManager = winWaResourcenManager;
            _EtikettengroessenSpeicherVorbereiter = etikettengroessenSpeicherVorbereiter;
        }

        [OperationBehavior(Impersonation = ImpersonationOption.Allowed)]
        public Ergebnis<ObservableCollection<Etikettengroessen>> HoleEtikettengroessen(ServerParameter serverParameter, int keyAgru, byte keyAaus)
        {
            try
            {
                _WinWaResourcenManager.SetzeKulturAusSprache(serverParameter.Sprache);
                var listeEtikettengroessen = Mapper.HoleEtikettengroessen(serverParameter, keyAgru, keyAaus);
                
                // A null list from the mapper is treated as an unexpected error and logged. An
                // empty list is only a normal failure carrying the localized "no data" text.
                if (listeEtikettengroessen == null)
                {
                    LogSchreiber.SchreibeLogEintrag(LogLevel.Error, "EtikettengroessenImplementation - HoleEtikettengroessen. Ergebnis ist leer", serverParameter.UserId, "IPOS", null);
                    return Ergebnis<ObservableCollection<Etikettengroessen>>.UnerwarteterFehler("EtikettengroessenImplementation - HoleEtikettengroessen. Ergebnis ist leer");
                }

                return listeEtikettengroessen.HatElemente() ? Ergebnis<ObservableCollection<Etikettengroessen>>.Erfolg(listeEtikettengroessen) : Ergebnis<ObservableCollection<Etikettengroessen>>.Fehlschlag(_WinWaResourcenManager["KeineDatenGefunden"], null);
            }
            catch (ErgebnisException egEx)
            {
                // Only fatal ErgebnisExceptions are logged and reported as unexpected errors. All
                // other ErgebnisExceptions become a plain failure with their message and no log
                // entry.
                if (egEx.FatalFehlerhaft())
                {
                    LogSchreiber.SchreibeLogEintrag(LogLevel.Error, egEx.Message, serverParameter.UserId, "IPOS", null);
                    return Ergebnis<ObservableCollection<Etikettengroessen>>.UnerwarteterFehler(egEx.Message);
                }
                return Ergebnis<ObservableCollection<Etikettengroessen>>.Fehlschlag(egEx.Message ,null);
            }
            catch (Exception ex)
            {
                LogSchreiber.SchreibeLogEintrag(LogLevel.Error, ex.Message, serverParameter.UserId, "IPOS", null);
                return Ergebnis<ObservableCollection<Etikettengroessen>>.UnerwarteterFehler(ex.Message);
            }
        }

        [OperationBehavior(Impersonation = ImpersonationOption.Allowed)]
        public Ergebnis<ObservableCollection<Etikettengroessen>> SpeichereEtikettengroessen(ServerParameter serverParameter, int keyAgru, byte keyAaus, bool ggUeberschreiben, IList<EtikettengroessenEigenschaften> listeEtikettengroessenEigenschaften, ObservableCollection<Etikettengroessen> listeEtikettengroessen)
        {
            try
            {
                _WinWaResourcenManager.SetzeKulturAusSprache(serverParameter.Sprache);
                // Validation runs before anything is written, so a rejected entry stops the save
                // with no rows stored. It also sets LaufendeNummer to 1 on new labels, which the
                // Etgr step later filters on.
                _PruefeAufGueltigeEtikettengroessenEigenschaften(serverParameter, listeEtikettengroessenEigenschaften);

                var bereinigteEtikettengroessen = _EtikettengroessenSpeicherVorbereiter.PruefeUndBereinigeGroessen(serverParameter, listeEtikettengroessenEigenschaften, listeEtikettengroessen);
                // Aetg is written before Etgr. The Aetg step also sets Status on the cleaned size
                // objects it saved.
                _SpeichereListeAetg(serverParameter, keyAgru, keyAaus, bereinigteEtikettengroessen);
                _SpeichereListeEtgr(serverParameter, ggUeberschreiben, listeEtikettengroessenEigenschaften, bereinigteEtikettengroessen);
            }
            catch (ErgebnisException egEx)
            {
                if (egEx.FatalFehlerhaft())
                {
                    LogSchreiber.SchreibeLogEintrag(LogLevel.Error, egEx.Message, serverParameter.UserId, "IPOS", null);
                    return Ergebnis<ObservableCollection<Etikettengroessen>>.UnerwarteterFehler(egEx.Message);
                }
                return Ergebnis<ObservableCollection<Etikettengroessen>>.Fehlschlag(egEx.Message ,null);
            }
            catch (Exception ex)
            {
                LogSchreiber.SchreibeLogEintrag(LogLevel.Error, ex.Message, serverParameter.UserId, "IPOS", null);
                return Ergebnis<ObservableCollection<Etikettengroessen>>.UnerwarteterFehler(ex.Message);
            }

            // On success the result holds the collection the caller passed in, not the cleaned
            // list.
            return Ergebnis<ObservableCollection<Etikettengroessen>>.Erfolg(listeEtikettengroessen);
        }

        /// <summary>
        /// This method has no try/catch, so mapper exceptions reach the caller unchanged.
        /// </summary>
        [OperationBehavior(Impersonation = ImpersonationOption.Allowed)]
        public bool PruefeObEtgrEintragExistiert(ServerParameter serverParameter, string kategorie, string etikettBezeichnung)
        {
            _WinWaResourcenManager.SetzeKulturAusSprache(serverParameter.Sprache);
            return _EtgrMapper.PruefeObEtgrEintragExistiert(serverParameter, kategorie, etikettBezeichnung);
        }

        private void _PruefeAufGueltigeEtikettengroessenEigenschaften(ServerParameter serverParameter, IEnumerable<EtikettengroessenEigenschaften> listeEtikettengroessenEigenschaften)
        {
            listeEtikettengroessenEigenschaften.Each(x => _PruefeAufGueltigeEtikettengroessenEigenschaft(serverParameter, x));
        }

        private void _PruefeAufGueltigeEtikettengroessenEigenschaft(ServerParameter serverParameter, EtikettengroessenEigenschaften eigenschaft)
        {
            // Forcing 1 here keeps a new label from being rejected by the zero check below. It
            // also keeps the label from being skipped by the filter in _SpeichereListeEtgr.
            if (eigenschaft.NeuesEtikett)
            {
                eigenschaft.LaufendeNummer = 1;
            }
            if (eigenschaft.NeuesEtikett && string.IsNullOrEmpty(eigenschaft.EtikettBezeichnungNeuanlage))
            {
                throw new ErgebnisFehler(string.Format(StaticsResourcen.Resourcen["EtikettbezeichnungFuerNeuanlageDarfNichtLeerSein"], eigenschaft.Kategorie));
            }
            // An existing label that has a new-entry name but LaufendeNummer 0 counts as having no
            // starting size chosen.
            if (!eigenschaft.NeuesEtikett && !string.IsNullOrEmpty(eigenschaft.EtikettBezeichnungNeuanlage) && eigenschaft.LaufendeNummer == 0)
            {
                throw new ErgebnisFehler(string.Format(StaticsResourcen.Resourcen["FuerDieKategorieWurdeNochKeineAbGroesseAusgewaehlt"], eigenschaft.Kategorie));
            }
            // Looks up the database so that a new label name cannot be created twice within the
            // same category.
            if (eigenschaft.NeuesEtikett && _EtgrMapper.PruefeObEtgrEintragExistiert(serverParameter, eigenschaft.Kategorie, eigenschaft.EtikettBezeichnungNeuanlage))
            {
                throw new ErgebnisFehler(string.Format(_WinWaResourcenManager["EtikettFuerKategorieBereitsVorhanden"], eigenschaft.EtikettBezeichnungNeuanlage, eigenschaft.Kategorie));
            }
        }

        private void _SpeichereListeEtgr(ServerParameter serverParameter, bool ggUeberschreiben, IEnumerable<EtikettengroessenEigenschaften> listeEtikettengroessenEigenschaften, ObservableCollection<Etikettengroessen> listeEtikettengroessen)
        {
            var listeEtgr = new List<Etgr>();

            // Entries are skipped when the name from ErmittleEtikettBezeichnung is empty or
            // LaufendeNummer is 0. For example, an existing label with LaufendeNummer 0 and no
            // name adds no rows.
            foreach (var etikettengroesseEigenschaft in listeEtikettengroessenEigenschaften.Where(x => !string.IsNullOrEmpty(x.ErmittleEtikettBezeichnung()) && x.LaufendeNummer != 0))
            {
                listeEtgr.AddRange(_FuelleListeEtgrFuerSpeicherung(serverParameter, etikettengroesseEigenschaft.Kategorie, ggUeberschreiben, etikettengroesseEigenschaft.NeuesEtikett, etikettengroesseEigenschaft.ErmittleEtikettBezeichnung(), listeEtikettengroessen));
            }

            // When no entry produced rows, the Etgr mapper is not called at all.
            if (!listeEtgr.Any()) return;

            _EtgrMapper.SpeichereListe(serverParameter, listeEtgr);
        }

        private IEnumerable<Etgr> _FuelleListeEtgrFuerSpeicherung(ServerParameter serverParameter, string kategorie, bool ggUeberschreiben, bool neuesEtikett, string etikettBezeichnung, IList<Etikettengroessen> listeEtikettengroessen)
        {
            // The stored rows for this label are handed to the preparer so it can build the rows
            // to save from them.
            var listeEtgr = _HoleListeEtgrAusDatenbank(serverParameter, neuesEtikett, kategorie, etikettBezeichnung);
            return _EtikettengroessenSpeicherVorbereiter.ErstelleEtgrListeFuerSpeicherung(serverParameter, kategorie, ggUeberschreiben, neuesEtikett, etikettBezeichnung, listeEtgr, listeEtikettengroessen);
        }

        private ObservableCollection<Etgr> _HoleListeEtgrAusDatenbank(ServerParameter serverParameter, bool neuesEtikett, string kategorie, string etikettBezeichnung)
        {
            // A new label has no stored rows yet, so an empty collection is returned instead of
            // querying.
            if (neuesEtikett)
            {
                return new ObservableCollection<Etgr>();
            }

            // Selects the rows whose category and label name both match exactly as string filters.
            var filterliste = new List<Filterkriterium>()
            {
                new Filterkriterium() { Tabellenfeld = "etgr_kategorie", Wert = kategorie, Operator = Operator.Gleich, Filtertyp = Filtertyp.Stringfilter },
                new Filterkriterium() { Tabellenfeld = "etgr_bez", Wert = etikettBezeichnung, Operator = Operator.Gleich, Filtertyp = Filtertyp.Stringfilter }
            };

            return _EtgrMapper.HoleAlleFuerFilter(serverParameter, filterliste);
        }

        private void _SpeichereListeAetg(ServerParameter serverParameter, int keyAgru, byte keyAaus, IList<Etikettengroessen> listeEtikettengroessen)
        {
            // The status update below also runs when nothing was saved. In that case no size
            // matches, so no status changes.
            var listeAetg = _FuelleListeAetgFuerSpeicherung(serverParameter, keyAgru, keyAaus, listeEtikettengroessen).ToList();

            if (listeAetg.Any())
            {
                _AetgMapper.SpeichereListe(serverParameter, listeAetg);
            }

            _AktualisiereEtikettengroessenStatus(listeAetg, listeEtikettengroessen);
        }

        private void _AktualisiereEtikettengroessenStatus(List<Aetg> listeAetg, IEnumerable<Etikettengroessen> listeEtikettengroessen)
        {
            foreach (var etikett in listeEtikettengroessen)
            {
                // Sizes are matched by their US, UK and EU values, not by PosRef. An item whose
                // three values equal a saved row is marked even if that row came from a different
                // position. For example, two items both with US "M", UK "12" and EU "40" are both
                // marked when either is saved.
                if (listeAetg.Contains(x => x.aetg_groesse_us == etikett.EtikettUs && x.aetg_groesse_uk == etikett.EtikettUk && x.aetg_groesse_eu == etikett.EtikettEu))
                {
                    etikett.Status = ElementStatus.UnveraendertGespeichert;
                }
            }
        }

        private IEnumerable<Aetg> _FuelleListeAetgFuerSpeicherung(ServerParameter serverParameter, int keyAgru, byte keyAaus, IEnumerable<Etikettengroessen> listeEtikettengroessen)
        {
            // Each row gets the client, editor and current time from the request. The item's
            // Status is copied only to drive the filter below.
            var aetgListe = listeEtikettengroessen.Select(etikettengroesse => new Aetg()
            {
                aetg_mandant = serverParameter.Mandant,
                aetg_key_agru = keyAgru,
                aetg_key_aaus = keyAaus,
                aetg_pos_ref = etikettengroesse.PosRef,
                aetg_groesse_us = etikettengroesse.EtikettUs,
                aetg_groesse_uk = etikettengroesse.EtikettUk,
                aetg_groesse_eu = etikettengroesse.EtikettEu,
                aetg_editor = serverParameter.Editor,
                aetg_editdat = DatumsHelper.Jetzt(),
                Status = etikettengroesse.Status
            });

            // Rows with status Neu are always kept. Unveraendert rows are kept only if at least
            // one of the three sizes is non-empty, and every other status is dropped. For example,
            // an Unveraendert item with all three sizes empty is not saved.
            return aetgListe.Where(x => x.Status == ElementStatus.Neu || (x.Status == ElementStatus.Unveraendert && (!string.IsNullOrEmpty(x.aetg_groesse_us) || !string.IsNullOrEmpty(x.aetg_groesse_uk) || !string.IsNullOrEmpty(x.aetg_groesse_eu)))).ToList();
        }
    }
}
