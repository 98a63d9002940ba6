/*
 * Supplies the agru_branche value from an article's Grunddaten as one part of an article number,
 * handing a Bran service and the field name bran_branche to ArtikelnummerBestandteilBasis.
 */
using System;
using GlobaleDefinitionen;
using Implementationen;

namespace ElvoNex.Implementationen.Artikelverwaltung
{
    public class ArtikelnummerBestandteilBran : ArtikelnummerBestandteilBasis<Bran>, IArtikelnummerBestandteil
    {
        public ArtikelnummerBestandteilBran()
            : this(new BranImplementation())
        {
        }

        public ArtikelnummerBestandteilBran(IImplementation<Bran> service) : base(service)
        {
            _Feldname = "bran_branche";
        }

        protected override bool _SindArtikelEigenschaftenEingetragen(Artikel artikel)
        {
            // A missing Grunddaten counts as not entered, and so does a null or empty
            // agru_branche.
            if (artikel.Grunddaten == null)
            {
                return false;
            }
            return String.IsNullOrEmpty(artikel.Grunddaten.agru_branche) == false;
        }

        protected override String _ErmittleArtikelnummerBestandteil(ServerParameter serverParameter, Artikel artikel)
        {
            // Grunddaten is dereferenced here without a null check.
            return artikel.Grunddaten.agru_branche;
        }
    }
}
