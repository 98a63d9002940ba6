/*
 * Supplies the aaus_farbe value from an article's Ausfuehrung as one part of an article number,
 * handing a Farb service and the field name farb_farbe to ArtikelnummerBestandteilBasis.
 */
using System;
using GlobaleDefinitionen;
using Implementationen;

namespace ElvoNex.Implementationen.Artikelverwaltung
{
    public class ArtikelnummerBestandteilFarb : ArtikelnummerBestandteilBasis<Farb>, IArtikelnummerBestandteil
    {
        public ArtikelnummerBestandteilFarb()
            : this(new FarbImplementation())
        {
        }

        public ArtikelnummerBestandteilFarb(IImplementation<Farb> service) : base(service)
        {
            _Feldname = "farb_farbe";
        }

        protected override bool _SindArtikelEigenschaftenEingetragen(Artikel artikel)
        {
            // A missing Ausfuehrung counts as not entered, and so does a null or empty aaus_farbe.
            if (artikel.Ausfuehrung == null)
            {
                return false;
            }
            return String.IsNullOrEmpty(artikel.Ausfuehrung.aaus_farbe) == false;
        }

        protected override String _ErmittleArtikelnummerBestandteil(ServerParameter serverParameter, Artikel artikel)
        {
            // Ausfuehrung is dereferenced here without a null check.
            return artikel.Ausfuehrung.aaus_farbe;
        }
    }
}
