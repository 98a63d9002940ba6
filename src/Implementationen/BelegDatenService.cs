/*
 * Loads the tenant record and a branch record for documents through injected services, catching
 * and logging every exception and returning null instead of throwing. The parameterless
 * constructor wires the concrete implementations, while the second constructor lets callers supply
 * their own services. For the tenant, the logo image is read from the file named in its
 * mans_brief_firmenlogo field and attached before the record is returned.
 */
using System.Collections.Generic;
using GlobaleDefinitionen;
using System.Linq;

namespace Implementationen
{
    public class BelegDatenService : IBelegDatenService
    {
        private readonly IBestellMandantService _MandantService;
        private readonly IBestellFilialeService _FilialenService;
        private readonly IImageHelper _ImageHelper;

        public BelegDatenService() : this(new BestellMandantImplementation(), new BestellFilialeImplementation(), new ImageHelper())
        {
        }

        public BelegDatenService(IBestellMandantService mandantService, IBestellFilialeService filialenService, IImageHelper imageHelper)
        {
            _MandantService = mandantService;
            _FilialenService = filialenService;
            _ImageHelper = imageHelper;
        }

        protected BestellMandant _HoleMandanten(ServerParameter serverParameter)
        {
            try
            {
                // Only the first tenant returned is used; when the service returns none, null is
                // returned and no logo is read.
                var mandant = _MandantService.HoleAlle(serverParameter).FirstOrDefault();

                if (mandant != null)
                {
                    mandant.Logo = _ImageHelper.ReadImageFile(mandant.Mans.mans_brief_firmenlogo);
                }

                return mandant;
            }
            catch (System.Exception ex)
            {
                // The user id falls back to an empty string so a null serverParameter cannot make
                // the logging call itself fail.
                ElvoNex.LogSchreiber.SchreibeException(ex, serverParameter == null ? string.Empty : serverParameter.UserId,
                                                       "BelegDatenService : HoleMandanten");
                return null;
            }
        }

        protected BestellFiliale _HoleFilialeFuer(ServerParameter serverParameter, int keyFili)
        {
            try
            {
                // Filters on equality of fili_key_fili with the given key and returns the first
                // match, or null when nothing matches.
                return _FilialenService.HoleAlleFuerFilter(serverParameter, _ErstelleFiliFilter(keyFili)).FirstOrDefault();
            }
            catch (System.Exception ex)
            {
                ElvoNex.LogSchreiber.SchreibeException(ex, serverParameter == null ? string.Empty : serverParameter.UserId, string.Format("BelegDatenService : HoleFilialeFuer {0}", keyFili));
                return null;
            }
        }

        private IList<Filterkriterium> _ErstelleFiliFilter(int keyFili)
        {
            return Filterkriterium.FilterkriterienFuer(Filtertyp.Where, Operator.Gleich, "fili_key_fili", keyFili);
        }
    }
}
