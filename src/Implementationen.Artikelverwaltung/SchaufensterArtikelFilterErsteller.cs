/*
 * Builds the filter list for the Schaufenster export. It looks up the shop whose shar_format
 * equals the given shop type, exposes it in Shop and filters on its key. It adds the Schaufenster
 * flag condition only when a filter value is given.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ElvoNex.GlobaleDefinitionen.Artikelverwaltung.Backend;
using GlobaleDefinitionen;

namespace Implementationen.Artikelverwaltung
{
    /// <summary>
    /// Die Filter des Schaufenster-Exports: der Shop der Shopart (shar_format) und, wenn die Option 5301 einen Wert hat,
    /// nur Artikel mit diesem Schaufenster-Kennzeichen (agru_schaufensterartikel).
    /// </summary>
    public class SchaufensterArtikelFilterErsteller : ISchaufensterArtikelFilterErsteller
    {
        private readonly IShopService _ShopService;

        /// <summary>
        /// The parameterless constructor uses ShopImplementation; the other one lets any
        /// IShopService be passed in.
        /// </summary>
        public SchaufensterArtikelFilterErsteller() : this(new ShopImplementation())
        {
        }

        public SchaufensterArtikelFilterErsteller(IShopService shopService)
        {
            _ShopService = shopService;
        }

        public Shop Shop { get; private set; }

        public IList<Filterkriterium> ErstelleExportArtikelFilterFuer(ServerParameter serverParameter, string shopArt, int schaufensterFilter)
        {
            // If several shops share the shop type, only the first one counts. Shop is overwritten
            // on every call, and it is already null when the exception below is thrown.
            Shop = _ShopService.HoleAlleFuerFilter(serverParameter, Filterkriterium.FilterkriterienFuer(Filtertyp.Text, Operator.Gleich, "shar_format", shopArt)).FirstOrDefault();
            if (Shop == null)
            {
                throw new InvalidOperationException($"Es wurde kein Onlineshop definiert für Shopart {shopArt}.");
            }
            var filter = Filterkriterium.FilterkriterienFuer(Filtertyp.Text, Operator.Gleich, "shop_key_shop", Shop.shop_key_shop);
            // A filter value of 0 means no restriction on agru_schaufensterartikel; any other
            // value, for example 1, adds an equality condition on it.
            if (schaufensterFilter != 0)
            {
                filter.Add(Filterkriterium.FilterkriteriumFuer(Filtertyp.Text, Operator.Gleich, "agru_schaufensterartikel", schaufensterFilter));
            }
            return filter;
        }
    }
}
