/*
 * Supplies the aaus_matr value from an article's Ausfuehrung as one part of an article number,
 * handing a Matr service and the field name matr_matr to ArtikelnummerBestandteilBasis.
 */
using System;
using GlobaleDefinitionen;
using Implementationen;

namespace ElvoNex.Implementationen.Artikelverwaltung
{
    public class ArtikelnummerBestandteilMatr : ArtikelnummerBestandteilBasis<Matr>, IArtikelnummerBestandteil
    {
        public ArtikelnummerBestandteilMatr()
            : this(new MatrImplementation())
        {
        }

        public ArtikelnummerBestandteilMatr(IImplementation<Matr> service) : base(service)
        {
            _Feldname = "matr_matr";
        }

        protected override bool _SindArtikelEigenschaftenEingetragen(Artikel artikel)
        {
            // A missing Ausfuehrung counts as not entered, and so does a null or empty aaus_matr.
            if (artikel.Ausfuehrung == null)
            {
                return false;
            }
            return String.IsNullOrEmpty(artikel.Ausfuehrung.aaus_matr) == false;
        }

        protected override String _ErmittleArtikelnummerBestandteil(ServerParameter serverParameter, Artikel artikel)
        {
            // Ausfuehrung is dereferenced here without a null check.
            return artikel.Ausfuehrung.aaus_matr;
        }
    }
}
