/*
 * Supplies the aaus_sohle value from an article's Ausfuehrung as one part of an article number,
 * handing a Sohl service and the field name sohl_sohle to ArtikelnummerBestandteilBasis.
 */
using System;
using GlobaleDefinitionen;
using Implementationen;

namespace ElvoNex.Implementationen.Artikelverwaltung
{
    public class ArtikelnummerBestandteilSohl : ArtikelnummerBestandteilBasis<Sohl>, IArtikelnummerBestandteil
    {
        public ArtikelnummerBestandteilSohl()
            : this(new SohlImplementation())
        {
        }

        public ArtikelnummerBestandteilSohl(IImplementation<Sohl> service) : base(service)
        {
            _Feldname = "sohl_sohle";
        }

        protected override bool _SindArtikelEigenschaftenEingetragen(Artikel artikel)
        {
            // A missing Ausfuehrung counts as not entered, and so does a null or empty aaus_sohle.
            if (artikel.Ausfuehrung == null)
            {
                return false;
            }
            return String.IsNullOrEmpty(artikel.Ausfuehrung.aaus_sohle) == false;
        }

        protected override String _ErmittleArtikelnummerBestandteil(ServerParameter serverParameter, Artikel artikel)
        {
            // Ausfuehrung is dereferenced here without a null check.
            return artikel.Ausfuehrung.aaus_sohle;
        }
    }
}
