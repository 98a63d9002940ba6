/*
 * Supplies the agru_erlebnis value from an article's Grunddaten as one part of an article number,
 * handing an Erle service and the field name erle_erlebnis to ArtikelnummerBestandteilBasis.
 */
using System;
using GlobaleDefinitionen;
using Implementationen;

namespace ElvoNex.Implementationen.Artikelverwaltung
{
    public class ArtikelnummerBestandteilErle : ArtikelnummerBestandteilBasis<Erle>, IArtikelnummerBestandteil
    {
        public ArtikelnummerBestandteilErle()
            : this(new ErleImplementation())
        {
        }

        public ArtikelnummerBestandteilErle(IImplementation<Erle> service) : base(service)
        {
            _Feldname = "erle_erlebnis";
        }

        protected override bool _SindArtikelEigenschaftenEingetragen(Artikel artikel)
        {
            // A missing Grunddaten counts as not entered, and so does a null or empty
            // agru_erlebnis.
            if (artikel.Grunddaten == null)
            {
                return false;
            }
            return String.IsNullOrEmpty(artikel.Grunddaten.agru_erlebnis) == false;
        }

        protected override String _ErmittleArtikelnummerBestandteil(ServerParameter serverParameter, Artikel artikel)
        {
            // Grunddaten is dereferenced here without a null check.
            return artikel.Grunddaten.agru_erlebnis;
        }
    }
}
