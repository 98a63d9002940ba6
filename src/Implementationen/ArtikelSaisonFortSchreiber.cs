/*
 * Moves one or more article groups into the season currently marked active. Both public entry
 * points pass a list of keys to one private method. That method first looks up the active season.
 * If none is found, it returns a logged error object. Otherwise it hands the season, the keys and
 * a change-info object to the season change performer, and a non-empty result from it is turned
 * into a logged error.
 */
using System.Linq;
using ElvoNex;
using ElvoNex.GlobaleDefinitionen.Artikelverwaltung;
using ElvoNex.Implementationen.Artikelverwaltung;
using ElvoNex.Resourcen;
using GlobaleDefinitionen;

namespace Implementationen
{
    public class ArtikelSaisonFortSchreiber : IArtikelSaisonFortSchreiber
    {
        private const string _KeineAktuelleSaionErmittelt = "Die aktuelle Saison konnte nicht ermittelt werden!";
        private const string _FehlerBeiSaisonAenderung = "Die Artikel konnten nicht fortgeschrieben werden!";

        private readonly ISaisImplementation _SaisService;
        private readonly IAnbSaisonAenderungDurchfuehrer _SaisonAenderungsDurchfuehrer;


        /// <summary>
        /// Default constructor that wires in the concrete season service and season change
        /// performer. The second constructor accepts replacements for both.
        /// </summary>
        public ArtikelSaisonFortSchreiber()
            : this(new SaisImplementation(), new AnbSaisonAenderungDurchfuehrer())
        {
        }

        public ArtikelSaisonFortSchreiber(ISaisImplementation saisService, IAnbSaisonAenderungDurchfuehrer saisonAenderungsDurchfuehrer)
        {
            _SaisService = saisService;
            _SaisonAenderungsDurchfuehrer = saisonAenderungsDurchfuehrer;
        }

        /// <summary>
        /// Wraps the single key in a one-element list, so single and list updates run the same
        /// code.
        /// </summary>
        public FehlerObjekt SchreibeArtikelFort(ServerParameter serverParameter, int keyAgru, bool etikettendruck, bool laufendeNummerZurueckSetzen)
        {
            return _SchreibeArtikelFort(serverParameter, new System.Collections.Generic.List<int> { keyAgru }, etikettendruck, laufendeNummerZurueckSetzen);
        }

        public FehlerObjekt SchreibeArtikellisteFort(ServerParameter serverParameter, System.Collections.Generic.IList<int> artikel, bool ettikettendruck, bool laufendeNummerZurueckSetzen)
        {
            return _SchreibeArtikelFort(serverParameter, artikel, ettikettendruck, laufendeNummerZurueckSetzen);
        }

        /// <summary>
        /// Queries seasons where sais_aktiv equals true. If several match, the first one in the
        /// order the service returns is used; if none match, null is returned.
        /// </summary>
        private global::GlobaleDefinitionen.Sais _ErmittleAktuelleSaison(ServerParameter serverParameter)
        {
            System.Collections.Generic.List<Filterkriterium> saisonFilterkriterien = Filterkriterium.FilterkriterienFuer<Sais>(Filtertyp.UND, Operator.Gleich, s => s.sais_aktiv, true);
            System.Collections.ObjectModel.ObservableCollection<global::GlobaleDefinitionen.Sais> saisonListe = _SaisService.HoleAlleFuerFilter(serverParameter, saisonFilterkriterien);

            return saisonListe.FirstOrDefault();
        }

        private FehlerObjekt _SchreibeArtikelFort(ServerParameter serverParameter, System.Collections.Generic.IList<int> artikel, bool ettikettendruck, bool laufendeNummerZurueckSetzen)
        {
            global::GlobaleDefinitionen.Sais aktuelleSaison = _ErmittleAktuelleSaison(serverParameter);

            if (aktuelleSaison == null)
            {
                return LogSchreiber.SchreibeLogEintragUndGebeFehlerObjektZurueck(serverParameter, new FehlerObjekt(_KeineAktuelleSaionErmittelt));
            }

            // Only whether the returned list has any entries is checked; the individual values are
            // not used here.
            System.Collections.Generic.IList<int> fehlerBeimFortschreiben =
                _SaisonAenderungsDurchfuehrer.AktualisiereArtikelSaison(serverParameter,
                    aktuelleSaison, artikel, _ErstelleAenderungsInfo(ettikettendruck), laufendeNummerZurueckSetzen);

            if (fehlerBeimFortschreiben.Any())
            {
                return LogSchreiber.SchreibeLogEintragUndGebeFehlerObjektZurueck(serverParameter, new FehlerObjekt(_FehlerBeiSaisonAenderung));
            }

            // A FehlerObjekt built without a message is what callers get on success.
            return new FehlerObjekt();
        }

        /// <summary>
        /// Only the label flag comes from the caller; Karteikarten and Rueckwirkend are always
        /// false for this update.
        /// </summary>
        private AenderungsInfo _ErstelleAenderungsInfo(bool ettikettendruck)
        {
            return new AenderungsInfo()
            {
                Etiketten = ettikettendruck,
                Karteikarten = false,
                Rueckwirkend = false
            };
        }
    }
}
