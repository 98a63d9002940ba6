/*
 * Loads, in one call to ErmittleWerte, the Brie records to be created for a keyBrik, along with
 * the Mwst, Sais and Fili lookups and a Gebe key those records need. It exposes these as
 * properties for the caller to read afterwards. The Sais and Fili queries are filtered by values
 * taken from the loaded Brie records, so AnzulegendeArtikel must be filled first. The per-record
 * helpers keep values already present on a Brie and otherwise draw new keys from the key generator
 * or fall back to defaults.
 */
namespace Implementationen
{
    using ElvoNex.Datenzugriff;
    using ElvoNex.Resourcen;
    using GlobaleDefinitionen;
    using GlobaleDefinitionen.Extensions;
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Linq;

#pragma warning disable AvoidSpeechMarks

    public class AutoBridgeArtikelAnlageWerteErmittler : BehandleErgebnisExceptionBasis, IAutoBridgeArtikelAnlageWerteErmittler
    {
        private readonly IBrieService _BrieService;
        private readonly IMwstService _MwstService;
        private readonly IMwkzService _MwkzService;
        private readonly IFiliService _FiliService;
        private readonly ISaisImplementation _SaisService;
        private readonly IGebeService _GebeService;
        private readonly ISchluesselGeneratorBasis _SchluesselGenerator;
        private readonly IWinWaResourcenManager _WinWaResourcenManager;

        public IList<Brie> AnzulegendeArtikel { get; private set; }
        public IList<Mwst> ListeMwst { get; private set; }
        public IList<Sais> ListeSaisons { get; private set; }
        public IList<Fili> ListeFilialen { get; private set; }
        public byte KeyGebe { get; private set; }

        /// <summary>
        /// The parameterless constructor wires the concrete default services, and the second
        /// constructor lets callers pass substitutes.
        /// </summary>
        public AutoBridgeArtikelAnlageWerteErmittler()
            : this(new BrieImplementation(),
                   new MwstImplementation(),
                   new MwkzImplementation(),
                   new SaisImplementation(),
                   new FiliImplementation(),
                   new GebeImplementation(),
                   new SchluesselGeneratorBasis(),
                   new WinWaResourcenManager())
        {
        }

        public AutoBridgeArtikelAnlageWerteErmittler(IBrieService brieService, IMwstService mwstService, IMwkzService mwkzService, ISaisImplementation saisService, IFiliService filiService, IGebeService gebeService, ISchluesselGeneratorBasis schluesselGenerator, IWinWaResourcenManager winWaResourcenManager)
        {
            _BrieService = brieService;
            _MwstService = mwstService;
            _MwkzService = mwkzService;
            _SaisService = saisService;
            _FiliService = filiService;
            _GebeService = gebeService;
            _SchluesselGenerator = schluesselGenerator;
            _WinWaResourcenManager = winWaResourcenManager;
        }

        /// <summary>
        /// The order matters: the first step throws when no records are found, and the Sais and
        /// Fili steps read AnzulegendeArtikel. If a later step throws, the properties set earlier
        /// in this call keep their new values.
        /// </summary>
        public void ErmittleWerte(ServerParameter serverParameter, int keyBrik, int top)
        {
            AnzulegendeArtikel = _ErmittleAnzulegendeArtikel(serverParameter, keyBrik, top);
            ListeMwst = _ErmittleListeMwst(serverParameter);
            ListeSaisons = _ErmittleSaisons(serverParameter);
            ListeFilialen = _ErmittleFilialen(serverParameter);
            KeyGebe = _ErmittleKeyGebe(serverParameter);
        }

        public int ErmittleAnzahlNochZuVerarbeitendeArtikel(ServerParameter serverParameter, int keyBrik)
        {
            return _BrieService.ErmittleAnzahlNochZuVerarbeitendeArtikel(serverParameter, keyBrik);
        }

        public int ErmittleKeyAgru(ServerParameter serverParameter, Brie brie)
        {
            // A positive key already on the record wins, while zero or a negative value draws a
            // fresh key under "agru".
            if (brie.brie_key_agru > 0)
            {
                return brie.brie_key_agru;
            }
            return _ErmittleNeuenKeyAgru(serverParameter);
        }

        public int ErmittleAgruMatchcode(ServerParameter serverParameter, Brie brie)
        {
            // A null or non-positive matchcode counts as unset, so 0 draws a new "agmc" key while
            // 17 is returned unchanged.
            if (brie.brie_matchcode == null || brie.brie_matchcode <= 0)
            {
                return _ErmittleNeuenAgruMatchcode(serverParameter);
            }
            return brie.brie_matchcode.Value;
        }

        /// <summary>
        /// Without a percentage on the record, key 1 is the default, as it also is when no entry
        /// matches below.
        /// </summary>
        public short ErmittleKeyMwkz(Brie brie, IEnumerable<Mwst> listeMwst)
        {
            if (brie.brie_mwst_proz == null)
            {
                return 1;
            }

            // Because the list is sorted ascending by mwst_ab, LastOrDefault picks the latest
            // entry with the same percentage that is already in effect. For example, with two past
            // start dates the later one wins, and an entry starting tomorrow is ignored.
            var mwst = listeMwst.OrderBy(x => x.mwst_ab)
                                .LastOrDefault(x => x.mwst_proz == brie.brie_mwst_proz && x.mwst_ab <= DatumsHelper.Jetzt());
            if (mwst != null)
            {
                return mwst.mwst_key_mwkz;
            }
            return 1;
        }

        public byte ErmittleJahreskennzeichen(Brie ersteBrie, IEnumerable<Sais> saisons)
        {
            // The first Sais with a matching saison supplies the value, and 0 is returned when
            // none matches.
            var sais = saisons.FirstOrDefault(x => x.sais_saison == ersteBrie.brie_sais_sais);
            if (sais != null)
            {
                return sais.sais_jzkz;
            }
            return 0;
        }

        private int _ErmittleNeuenKeyAgru(ServerParameter serverParameter)
        {
            var key = _SchluesselGenerator.HoleSchluesselFuer(serverParameter, "agru");
            // A non-positive generated key aborts with ErgebnisUnerwarteterFehler instead of being
            // used.
            if (key <= 0)
            {
                throw new ErgebnisUnerwarteterFehler("KeyAgru ist <= 0. Bitte in der refe-Tabelle prüfen.");
            }
            return key;
        }

        private int _ErmittleNeuenAgruMatchcode(ServerParameter serverParameter)
        {
            var key = _SchluesselGenerator.HoleSchluesselFuer(serverParameter, "agmc");
            if (key <= 0)
            {
                throw new ErgebnisUnerwarteterFehler("Matchcode ist <= 0. Bitte in der refe-Tabelle prüfen.");
            }
            return key;
        }

        private ObservableCollection<Brie> _ErmittleAnzulegendeArtikel(ServerParameter serverParameter, int keyBrik, int top)
        {
            var anzulegendeArtikel = _BrieService.ErmittleAnzulegendeArtikel(serverParameter, keyBrik, top);
            // An empty result aborts the whole ErmittleWerte run with a localized ErgebnisFehler.
            if (anzulegendeArtikel.Any() == false)
            {
                throw new ErgebnisFehler(_WinWaResourcenManager["EsKoennenKeineArtikelAngelegtWerden"]);
            }
            return anzulegendeArtikel;
        }

        private void _ErweitereListMwstUmTypMwkz(IList<Mwst> listeMwst, IEnumerable<Mwkz> listeMwkz)
        {
            foreach (var mwkz in listeMwkz)
            {
                var mwkzCopy = mwkz;

                // Copies each Mwkz type onto every Mwst entry with the same Mwkz key. Entries with
                // no matching Mwkz keep the type they were loaded with.
                listeMwst.Where(x => x.mwst_key_mwkz == mwkzCopy.mwkz_key_mwkz)
                         .Each(x => x.mwkz_mwst_typ = mwkzCopy.mwkz_mwst_typ);
            }
        }

        private IList<Mwst> _ErmittleListeMwst(ServerParameter serverParameter)
        {
            var listeMwkz = _ErmittleListeMwkz(serverParameter);
            var listeMwst = _MwstService.HoleAlle(serverParameter);

            _ErweitereListMwstUmTypMwkz(listeMwst, listeMwkz);

            // Entries whose type is not positive after the copy are dropped, which removes rows
            // tied only to Mwkz entries filtered out below, unless they were loaded with a
            // positive type.
            return listeMwst.Where(x => x.mwkz_mwst_typ > 0).ToList();
        }

        private IEnumerable<Mwkz> _ErmittleListeMwkz(ServerParameter serverParameter)
        {
            var listeMwkz = _MwkzService.HoleAlle(serverParameter);
            // Only selectable Mwkz entries whose type is none of the six listed codes are kept, so
            // their types alone reach the Mwst rows.
            return listeMwkz.Where(x => x.mwkz_mwst_typ != 11
                     && x.mwkz_mwst_typ != 12
                     && x.mwkz_mwst_typ != 21
                     && x.mwkz_mwst_typ != 22
                     && x.mwkz_mwst_typ != 5
                     && x.mwkz_mwst_typ != 7
                     && x.mwkz_auswaehlbar).ToList();
        }

        private byte _ErmittleKeyGebe(ServerParameter serverParameter)
        {
            var gebe = _GebeService.HoleAlle(serverParameter).FirstOrDefault();
            if (gebe == null)
            {
                throw new ErgebnisFehler("Es wurde kein gebe-Eintrag für diesen Mandanten gefunden.");
            }

            return (byte)gebe.gebe_key_gebe;
        }

        private IList<Sais> _ErmittleSaisons(ServerParameter serverParameter)
        {
            // The distinct saison values form one SelectIn filter, so a single query fetches every
            // referenced Sais.
            var saisons = AnzulegendeArtikel.Select(x => x.brie_sais_sais).Distinct().ToList();

            var listeFilterkriterien = Filterkriterium.FilterkriterienFuer(Filtertyp.WHERE, Operator.SelectIn, "sais_saison", saisons.ToArray());
            var sais = _SaisService.HoleAlleFuerFilter(serverParameter, listeFilterkriterien);
            return sais.ToList();
        }

        private IList<Fili> _ErmittleFilialen(ServerParameter serverParameter)
        {
            var filialen = AnzulegendeArtikel.Select(x => x.brie_filiale).Distinct().ToList();
            // Filiale 0 is always added to the filter, so its Fili row is returned if it exists,
            // even when no record names it.
            if (filialen.Contains(0) == false)
            {
                filialen.Add(0);
            }

            var listeFilterkriterien = Filterkriterium.FilterkriterienFuer(Filtertyp.WHERE, Operator.SelectIn, "fili_fili", filialen.ToArray());
            var fili = _FiliService.HoleAlleFuerFilter(serverParameter, listeFilterkriterien);
            return fili.ToList();
        }
    }
}
