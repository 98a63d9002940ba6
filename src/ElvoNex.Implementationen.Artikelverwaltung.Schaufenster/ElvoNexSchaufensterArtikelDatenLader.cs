/*
 * Narrows the storefront article loader to one shop found by its shop type. When the base loader
 * asks for the export filter, the shop whose shar_format equals _Shopart is fetched and stored in
 * AktuellerShop. The filter then selects rows of that shop whose aaus_OnlineArtikel equals 1. The
 * base loader reads AktuellerShop for the shop key right after building the filter, so this lookup
 * must stay inside the filter step.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ElvoNex.GlobaleDefinitionen.Artikelverwaltung.Backend;
using GlobaleDefinitionen;
using Implementationen;
using Implementationen.Artikelverwaltung;


namespace ElvoNex.Implementationen.Artikelverwaltung.Schaufenster
{
    public class ElvoNexSchaufensterArtikelDatenLader : SchaufensterArtikelDatenLader
    {
        private readonly IShopService _ShopService;

        public ElvoNexSchaufensterArtikelDatenLader() : this(new ShopImplementation(), new SchaufensterArtikelFilterErsteller(), new SchaufensterArtikelExportImplementation(), new SchaufensterArtikelKorrigierer())
        { }

        public ElvoNexSchaufensterArtikelDatenLader(IShopService shopService,
            ISchaufensterArtikelFilterErsteller schaufensterArtikelFilterErsteller,
            ISchaufensterArtikelExportService schaufensterArtikelExportService,
            ISchaufensterArtikelKorrigierer schaufensterArtikelKorrigierer)
            : base(schaufensterArtikelFilterErsteller, schaufensterArtikelExportService, schaufensterArtikelKorrigierer)
        {
            _ShopService = shopService;
        }

        /// <summary>
        /// Runs from the base constructor before _ShopService is assigned here, so it may only set
        /// constants and must not touch injected fields.
        /// </summary>
        protected override void _SetzeShopart()
        {
            _Shopart = "ElvoNexSF";
        }

        protected override IList<Filterkriterium> _ErstelleExportArtikelFilter()
        {
            _EmittleShop();
            return new List<Filterkriterium>
            {
                Filterkriterium.FilterkriteriumFuer(Filtertyp.Text, Operator.Gleich, "shop_key_shop", AktuellerShop.shop_key_shop),
                Filterkriterium.FilterkriteriumFuer(Filtertyp.Text, Operator.Gleich, "aaus_OnlineArtikel", 1)
            };
        }

        private void _EmittleShop()
        {
            AktuellerShop = _ShopService.HoleAlleFuerFilter(_ServerParameter, _ErstelleShopartFilter()).FirstOrDefault();
            // When no shop matches, this throws; the base loader catches it, logs it and returns
            // the empty collection it created at the start of the call.
            if (AktuellerShop == null)
            {
                throw new Exception($"Es wurde kein Onlineshop definiert für Shopart {_Shopart}.");
            }
        }

        protected IList<Filterkriterium> _ErstelleShopartFilter()
        {
            return Filterkriterium.FilterkriterienFuer(Filtertyp.Text, Operator.Gleich, "shar_format", _Shopart);
        }
    }
}
