/*
 * Finds the Lief record for a given keyAgru in two steps: the Bkop service supplies a supplier
 * key, then the Lief service is queried by equality on lief_key_lief. The first match is returned.
 * The result is null when the Bkop service yields no key or no Lief row matches.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.ServiceModel;
using System.ServiceModel.Activation;
using ElvoNex.Implementationen.Buchungen;
using GlobaleDefinitionen;

namespace Implementationen
{
  [ServiceBehavior(IncludeExceptionDetailInFaults = true), AspNetCompatibilityRequirements(RequirementsMode = AspNetCompatibilityRequirementsMode.Allowed)]
  public class ErmittlerLieferantFuerDispoKonditionen : IErmittlerLieferantFuerDispoKonditionenService
  {
    /// <summary>
    /// Supplies the supplier key as a nullable int; null ends the lookup.
    /// </summary>
    private readonly IBkopService _BkopService;
    private readonly ILiefService _LiefService;

    public ErmittlerLieferantFuerDispoKonditionen():
      this(new BkopImplementation(),new LiefImplementation())
    {
    }

    public ErmittlerLieferantFuerDispoKonditionen(IBkopService bkopService,ILiefService liefService)
    {
      _BkopService = bkopService;
      _LiefService = liefService;
    }

    /// <summary>
    /// A null parameter throws before any lookup; otherwise the result is null or the first
    /// matching Lief.
    /// </summary>
    [OperationBehavior(Impersonation = ImpersonationOption.Allowed)]
    public Lief ErmittleLieferantFuer(ServerParameter parameter, int keyAgru)
    {
      if (parameter == null)
      {
        throw new ArgumentNullException("parameter");
      }

      var keyLief = _BkopService.HoleKeyLiefDerLetztenBestellungFuer(parameter, keyAgru);
      if (keyLief != null)
      {
        return _ErmittleLieferantFuer(parameter,keyLief.Value);
      }

      return null;
    }

    private Lief _ErmittleLieferantFuer(ServerParameter parameter, int keyLief)
    {
      var filter = _ErstelleFilterFuer(keyLief);
      // With several matches the first one returned by the service is used, and with none
      // FirstOrDefault gives null.
      return _LiefService.HoleAlleFuerFilter(parameter, filter).FirstOrDefault();
    }

    private IList<Filterkriterium> _ErstelleFilterFuer(int keyLief)
    {
      return new List<Filterkriterium>()
      {
        new Filterkriterium()
        {
         Filtertyp = Filtertyp.Und,
         Operator = Operator.Gleich,
         Tabellenfeld = "lief_key_lief",
         Wert = keyLief
        }
      };
    }
  }
}
