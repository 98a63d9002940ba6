/*
 * Combines two mappers into one for shop data: shag rows carry the article text and shbi rows its
 * pictures, linked by mandant and article key. Reads query shag first and then fetch the pictures
 * of each shag row with a separate shbi query. Saves write the shag row and then the picture list.
 * Deletes remove the pictures of every matching shag row before the shag rows themselves. Errors
 * of all steps are collected in one FehlerObjekt instead of stopping at the first.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using GlobaleDefinitionen;

namespace ElvoNex.Datenzugriff.Artikelverwaltung.Mapper.Artikel
{
    /// <summary>Die Onlineshop-Daten eines Artikels: sein Text aus shag, seine Bilder aus shbi. Filter gelten fuer shag.</summary>
    public class ShopDatenMapper : IShopDatenMapper
    {
        private readonly IShagMapper _ShagMapper;
        private readonly IShbiMapper _ShbiMapper;

        public ShopDatenMapper() : this(new ShagMapper(), new ShbiMapper())
        {
        }

        public ShopDatenMapper(IShagMapper shagMapper, IShbiMapper shbiMapper)
        {
            _ShagMapper = shagMapper;
            _ShbiMapper = shbiMapper;
        }

        /// <summary>
        /// Both inner mappers receive the same database access object, so shag and shbi work runs
        /// over it.
        /// </summary>
        public void InitialisiereMapper(IDbZugriff dbZugriff)
        {
            _ShagMapper.InitialisiereMapper(dbZugriff);
            _ShbiMapper.InitialisiereMapper(dbZugriff);
        }

        public ObservableCollection<ShopDaten> HoleAlle(ServerParameter serverParameter)
        {
            return HoleAlleFuerFilter(serverParameter, new List<Filterkriterium>());
        }

        public ObservableCollection<ShopDaten> HoleAlleFuerFilter(ServerParameter serverParameter, IList<Filterkriterium> filterkriterien)
        {
            return _MitBildern(serverParameter, _ShagMapper.HoleAlleFuerFilter(serverParameter, filterkriterien));
        }

        /// <summary>
        /// The short list is not reduced here: it loads every article with all its pictures, just
        /// like HoleAlle.
        /// </summary>
        public ObservableCollection<ShopDaten> HoleKurzliste(ServerParameter serverParameter)
        {
            return HoleAlle(serverParameter);
        }

        public ObservableCollection<ShopDaten> HoleSuchergebnis(ServerParameter serverParameter, string suchText, int maximaleAnzahlTreffer)
        {
            return _MitBildern(serverParameter, _ShagMapper.HoleSuchergebnis(serverParameter, suchText, maximaleAnzahlTreffer));
        }

        public FehlerObjekt Speichere(ServerParameter serverParameter, ShopDaten element)
        {
            // Errors from the shag save are extended, not replaced, by those of the picture list,
            // and the picture list is saved even if the shag save reported errors.
            var fehler = _ShagMapper.Speichere(serverParameter, element.Artikel);
            fehler.AddRange(_ShbiMapper.SpeichereListe(serverParameter, element.Bilder));
            return fehler;
        }

        public FehlerObjekt SpeichereListe(ServerParameter serverParameter, IList<ShopDaten> liste)
        {
            var fehler = new FehlerObjekt();
            foreach (var element in liste)
            {
                fehler.AddRange(Speichere(serverParameter, element));
            }
            return fehler;
        }

        public FehlerObjekt SpeichereOderAktualisiere(ServerParameter serverParameter, ShopDaten element, IList<Filterkriterium> filterkriterien)
        {
            var fehler = _ShagMapper.SpeichereOderAktualisiere(serverParameter, element.Artikel, filterkriterien);
            fehler.AddRange(_ShbiMapper.SpeichereListe(serverParameter, element.Bilder));
            return fehler;
        }

        public FehlerObjekt Loesche(ServerParameter serverParameter, ShopDaten element)
        {
            return LoescheFuerFilter(serverParameter, Filterkriterium.FilterkriterienFuer(Filtertyp.Und, Operator.Gleich, "shag_key_agru", element.Artikel.shag_key_agru));
        }

        public FehlerObjekt LoescheFuerFilter(ServerParameter serverParameter, IList<Filterkriterium> filterkriterien)
        {
            var fehler = new FehlerObjekt();
            // The matching shag rows are read before anything is deleted, because their article
            // keys are needed to find their pictures; deleting shag first would leave those
            // pictures unreachable by this filter.
            foreach (var shag in _ShagMapper.HoleAlleFuerFilter(serverParameter, filterkriterien))
            {
                fehler.AddRange(_ShbiMapper.LoescheFuerFilter(serverParameter, _BildFilter(serverParameter, shag.shag_key_agru)));
            }
            fehler.AddRange(_ShagMapper.LoescheFuerFilter(serverParameter, filterkriterien));
            return fehler;
        }

        private ObservableCollection<ShopDaten> _MitBildern(ServerParameter serverParameter, IEnumerable<Shag> artikel)
        {
            // ObservableCollection's constructor enumerates the lazy Select at once, so one shbi
            // query runs per shag row: 20 articles mean 21 queries in all.
            return new ObservableCollection<ShopDaten>(artikel.Select(x => new ShopDaten
            {
                Artikel = x,
                Bilder = _ShbiMapper.HoleAlleFuerFilter(serverParameter, _BildFilter(serverParameter, x.shag_key_agru))
            }));
        }

        /// <summary>
        /// Pictures are matched by the caller's mandant plus the article key, both as AND
        /// conditions.
        /// </summary>
        private static List<Filterkriterium> _BildFilter(ServerParameter serverParameter, int keyAgru)
        {
            return new List<Filterkriterium>
            {
                Filterkriterium.FilterkriteriumFuer(Filtertyp.Und, Operator.Gleich, "shbi_mandant", serverParameter.Mandant),
                Filterkriterium.FilterkriteriumFuer(Filtertyp.Und, Operator.Gleich, "shbi_key_agru", keyAgru)
            };
        }
    }
}
