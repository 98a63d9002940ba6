/*
 * Loads, saves and copies the shop data of one article group, identified by its keyAgru.
 * HoleShopDatenFuer stores the parameter and key in fields, filters Shag records on shag_key_agru
 * and keeps the first match. Speichere saves the Shag record and refreshes the group's edit date
 * only when that save produced no errors. KopierenFuer loads the source group's data, rewrites its
 * key to the new group, marks it Neu and saves it. The fields always hold the values of the most
 * recent load, and the filter builders read them.
 */
namespace Implementationen
{
    using ElvoNex.Datenzugriff;
    using ElvoNex.Datenzugriff.Artikelverwaltung.Mapper.Artikel;
    using ElvoNex.Resourcen;
    using GlobaleDefinitionen;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Linq;
    using System.ServiceModel;

#pragma warning disable AvoidSpeechMarks

    public class ShopDatenImplementation : ImplementationenBasis<ShopDaten, IShopDatenMapper>, IShopDatenService
    {
        private readonly IShagService _ShagImplementation;
        private readonly IShbiService _ShbiImplementation;
        private readonly IAgruService _AgruImplementation;

        private ObservableCollection<Shbi> _Bilder;
        /// <summary>
        /// Set by _UebernehmeParameter and read by both filter builders, so _UebernehmeParameter
        /// must run before any data is fetched.
        /// </summary>
        private ServerParameter _Parameter;
        private Shag _ArtikelDaten;
        private int _KeyAgru;

        public ShopDatenImplementation()
            : this(new ShopDatenMapper(), new ShagImplementation(), new ShbiImplementation(), new AgruImplementation())
        {
        }

        public ShopDatenImplementation(IShopDatenMapper mapper, IShagService shagImplementation, IShbiService shbiImplementation, IAgruService agruImplementation)
            : base(mapper)
        {
            _ShagImplementation = shagImplementation;
            _ShbiImplementation = shbiImplementation;
            _AgruImplementation = agruImplementation;
        }

        public override FehlerObjekt Speichere(ServerParameter parameter, ShopDaten shopDaten)
        {
            // Returns an error carrying the resource text "Kein_Artikel_vorhanden" when there is
            // no data or no article record, so nothing is saved.
            if (shopDaten == null || shopDaten.Artikel == null)
            {
                return new FehlerObjekt(StaticsResourcen.Resourcen["Kein_Artikel_vorhanden"]);
            }
            var fehlerObjekt = new FehlerObjekt();
            fehlerObjekt.AddRange(_SpeichereShopArtikelDaten(parameter, shopDaten));

            // The group's edit date is touched only after the article record was saved without
            // errors; otherwise the save errors are returned alone.
            if (fehlerObjekt.HatFehler())
            {
                return fehlerObjekt;
            }

            fehlerObjekt.AddRange(_AgruImplementation.AktualisiereEditdat(parameter, shopDaten.Artikel.shag_key_agru));

            return fehlerObjekt;
        }

        private FehlerObjekt _SpeichereShopArtikelDaten(ServerParameter parameter, ShopDaten shopDaten)
        {
            return _ShagImplementation.Speichere(parameter, shopDaten.Artikel);
        }

        /// <summary>
        /// Saves each picture separately and gathers all errors, continuing past failed pictures;
        /// Bilder must not be null.
        /// </summary>
        private FehlerObjekt _SpeichereBilder(ServerParameter parameter, ShopDaten shopDaten)
        {
            var fehlerObjekt = new FehlerObjekt();
            foreach (var shbi in shopDaten.Bilder)
            {
                fehlerObjekt.AddRange(_ShbiImplementation.Speichere(parameter, shbi));
            }
            return fehlerObjekt;
        }

        [OperationBehavior(Impersonation = ImpersonationOption.Allowed)]
        public ShopDaten HoleShopDatenFuer(ServerParameter parameter, int keyAgru)
        {
            _UebernehmeParameter(parameter, keyAgru);
            _HoleArtikelDaten();

            return new ShopDaten
            {
                Artikel = _ArtikelDaten,
                Bilder = _Bilder
            };
        }

        public FehlerObjekt KopierenFuer(ServerParameter parameter, int zuKopierendeKeyAgru, int neuerKeyAgru)
        {
            var shopDaten = HoleShopDatenFuer(parameter, zuKopierendeKeyAgru);
            // With no article record, or a memo that is empty or whitespace only, nothing is
            // copied and an empty FehlerObjekt is returned.
            if (_HatArtikelShagMemo(shopDaten) == false)
            {
                return new FehlerObjekt();
            }
            _UebernehmeKopierteArtikelShag(neuerKeyAgru, shopDaten);
            return _SpeichereShopArtikelDaten(parameter, shopDaten);
        }

        /// <summary>
        /// Changes the loaded record in place: it is assigned to the new group and its status is
        /// set to Neu before saving.
        /// </summary>
        protected void _UebernehmeKopierteArtikelShag(int neuerKeyAgru, ShopDaten shopDaten)
        {
            shopDaten.Artikel.shag_key_agru = neuerKeyAgru;
            shopDaten.Artikel.Status = ElementStatus.Neu;
        }

        private bool _HatArtikelShagMemo(ShopDaten shopDaten)
        {
            if (shopDaten.Artikel == null)
            {
                return false;
            }

            // A memo that contains only whitespace counts as missing.
            return !string.IsNullOrWhiteSpace(shopDaten.Artikel.shag_memo);
        }

        private void _UebernehmeParameter(ServerParameter parameter, int keyAgru)
        {
            _KeyAgru = keyAgru;
            _Parameter = parameter;
        }

        private void _HoleArtikelDaten()
        {
            var listeGefundeneArtikel = _ShagImplementation.HoleAlleFuerFilter(_Parameter, _ErzeugeFilterkriterienFuerArtikeldaten());
            // Yields null when no record matches; when several match, only the first is kept.
            _ArtikelDaten = listeGefundeneArtikel.FirstOrDefault();
        }

        private void _HoleBildDaten()
        {
            _Bilder = _ShbiImplementation.HoleAlleFuerFilter(_Parameter, _ErzeugeFilterkriterienFuerBildDaten());
        }

        private List<Filterkriterium> _ErzeugeFilterkriterienFuerArtikeldaten()
        {
            // Equality filter on the group key, e.g. _KeyAgru 42 selects Shag rows whose
            // shag_key_agru is 42.
            return Filterkriterium.FilterkriterienFuer<Shag>(Filtertyp.WHERE, Operator.Gleich, s => s.shag_key_agru, _KeyAgru);
        }

        private List<Filterkriterium> _ErzeugeFilterkriterienFuerBildDaten()
        {
            return Filterkriterium.FilterkriterienFuer<Shbi>(Filtertyp.WHERE, Operator.Gleich, s => s.shbi_key_agru, _KeyAgru);
        }
    }
}
