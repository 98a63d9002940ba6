/*
 * Builds the lining part of an article number from the article's Ausfuehrung data. The part counts
 * as entered only when an Ausfuehrung exists and its aaus_futter is non-empty, and the value is
 * then returned as stored.
 */
using System;
using GlobaleDefinitionen;
using Implementationen;

namespace ElvoNex.Implementationen.Artikelverwaltung
{
    public class ArtikelnummerBestandteilFutt : ArtikelnummerBestandteilBasis<Futt>, IArtikelnummerBestandteil
    {
        /// <summary>
        /// Without a service argument, a new FuttImplementation is passed to the other constructor.
        /// </summary>
        public ArtikelnummerBestandteilFutt()
            : this(new FuttImplementation())
        {
        }

        public ArtikelnummerBestandteilFutt(IImplementation<Futt> service) : base(service)
        {
            _Feldname = "futt_futter";
        }

        protected override bool _SindArtikelEigenschaftenEingetragen(Artikel artikel)
        {
            if (artikel.Ausfuehrung == null)
            {
                // Without an Ausfuehrung there is no lining value to check, so the part counts as
                // missing.
                return false;
            }
            return String.IsNullOrEmpty(artikel.Ausfuehrung.aaus_futter) == false;
        }

        protected override String _ErmittleArtikelnummerBestandteil(ServerParameter serverParameter, Artikel artikel)
        {
            // The stored text is returned unchanged, with no trimming or formatting.
            return artikel.Ausfuehrung.aaus_futter;
        }
    }
}
