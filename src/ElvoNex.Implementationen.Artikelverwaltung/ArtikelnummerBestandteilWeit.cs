/*
 * Supplies the aaus_weite value from an article's Ausfuehrung as one part of an article number,
 * handing a Weit service and the field name weit_weite to ArtikelnummerBestandteilBasis.
 */
using System;
using GlobaleDefinitionen;
using Implementationen;

namespace ElvoNex.Implementationen.Artikelverwaltung
{
    public class ArtikelnummerBestandteilWeit : ArtikelnummerBestandteilBasis<Weit>, IArtikelnummerBestandteil
    {
        public ArtikelnummerBestandteilWeit()
            : this(new WeitImplementation())
        {
        }

        public ArtikelnummerBestandteilWeit(IImplementation<Weit> service) : base(service)
        {
            _Feldname = "weit_weite";
        }

        protected override bool _SindArtikelEigenschaftenEingetragen(Artikel artikel)
        {
            // A missing Ausfuehrung counts as not entered, and so does a null or empty aaus_weite.
            if (artikel.Ausfuehrung == null)
            {
                return false;
            }
            return String.IsNullOrEmpty(artikel.Ausfuehrung.aaus_weite) == false;
        }

        protected override String _ErmittleArtikelnummerBestandteil(ServerParameter serverParameter, Artikel artikel)
        {
            // Ausfuehrung is dereferenced here without a null check.
            return artikel.Ausfuehrung.aaus_weite;
        }
    }
}
