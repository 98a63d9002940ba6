/*
 * Loads one receipt line for a WCF client, identified by branch, till, till start, receipt number
 * and line number. Before the lookup, HoleFuer can activate an article group through the
 * IAgruService. Any errors from that step cancel the lookup, and the caller gets null. The request
 * values and the error collector are stored in instance fields, so the private steps rely on being
 * called in the order HoleFuer uses: initialise, activate, then query.
 */
using ElvoNex;
using ElvoNex.Datenzugriff;
using ElvoNex.GlobaleDefinitionen;
using ElvoNex.GlobaleDefinitionen.Artikelverwaltung.Abbildungen.Basis;
using Implementationen.Artikelverwaltung;
using GlobaleDefinitionen;
using GlobaleDefinitionen.Extensions;
using System.Collections.Generic;
using System.Linq;
using System.ServiceModel;
using System.ServiceModel.Activation;
using Implementationen;
using ElvoNex.GlobaleDefinitionen.Kundenbestellung;
using ElvoNex.GlobaleDefinitionen.Kundenbestellung.Backend;

namespace Implementationen
{
  /// <summary>
  /// WCF service exposing the single HoleFuer operation; fault details include exception
  /// information because of IncludeExceptionDetailInFaults.
  /// </summary>
  [ ServiceBehavior(IncludeExceptionDetailInFaults = true)]
	[AspNetCompatibilityRequirements(RequirementsMode = AspNetCompatibilityRequirementsMode.Allowed)]
public class RvwKassenbonPositionImplementation : ImplementationenBasis<RvwKassenbonPosition, IRvwKassenbonPositionMapper>, IRvwKassenbonPositionService
  {
    #region - - - - - - - - - - - - Konstruktoren - - - - - - - - - - - -

    /// <summary>
    /// Passes no mapper to the base class and instead assigns _Erzeuge, the factory delegate for
    /// IRvwKassenbonPositionMapper, using a newly created AgruImplementation as the article group
    /// service.
    /// </summary>
    public
      RvwKassenbonPositionImplementation()
     : this(null, new AgruImplementation())
    {
      _Erzeuge = DatenMapperFabrik.Erzeuge<IRvwKassenbonPositionMapper>;
    }

    /// <summary>
    /// Takes the mapper and article group service from outside, for example when injecting test
    /// doubles.
    /// </summary>
    public
      RvwKassenbonPositionImplementation(IRvwKassenbonPositionMapper mapper, IAgruService agruService)
     : base(mapper)
    {
      _AgruService = agruService;
    }

    /// <summary>
    /// Same as the two-argument constructor, but also hands a session factory to the base class.
    /// </summary>
    public
      RvwKassenbonPositionImplementation(IRvwKassenbonPositionMapper mapper, IAgruService agruService, IDbSessionFactory sessionFactory)
     : base(mapper, sessionFactory)
    {
      _AgruService = agruService;
    }

    #endregion - - - - - - - - - - - - Konstruktoren - - - - - - - - - - - -

    #region - - - - - - - - - - - - Globale Variablen - - - - - - - - - - - -

    /// <summary>
    /// Per-call state that HoleFuer overwrites on each call and the private helpers read; _Fehler
    /// collects errors from the activation step.
    /// </summary>
    private readonly IAgruService _AgruService;
    private FehlerObjekt _Fehler;
    private ServerParameter _ServerParameter;
    private RvwAusgewaehlteKassenbonPosition _SuchParameter;

    #endregion - - - - - - - - - - - - Globale Variablen - - - - - - - - - - - -

    #region - - - - - - - - - - - - Interface Implementierung - - - - - - - - - - - -

    // -----------------------------------------------------------------------
    [OperationBehavior(Impersonation = ImpersonationOption.Allowed)]
    public RvwKassenbonPosition HoleFuer(ServerParameter serverParameter, RvwAusgewaehlteKassenbonPosition suchParameter)
    {
      // Must run first, because it sets the search parameters and creates a fresh error object
      // that the activation step appends to.
      _Initialisiere(serverParameter, suchParameter);
      _AktiviereAktikel();

      // Any error collected during activation yields null without querying; otherwise the receipt
      // line is loaded.
      return _Fehler != null && _Fehler.HatFehler() ?
          null :
          _HoleFuer();
    }

    private void _Initialisiere(ServerParameter serverParameter,
                                RvwAusgewaehlteKassenbonPosition suchParameter)
    {
      _ServerParameter = serverParameter;
      _SuchParameter = suchParameter;
      _Fehler = new FehlerObjekt();
    }

    private void _AktiviereAktikel()
    {
      // Activation is optional: when the request does not ask for it, no service call is made and
      // no errors are added.
      if (!_SuchParameter.IstArtikelAktiviert)
        return;

      _Fehler.AddRange(_AgruService.AktiviereFuer(_ServerParameter, _SuchParameter.KeyAgru));
    }

    private RvwKassenbonPosition _HoleFuer()
    {
      // Prepares the mapper for these server parameters before Mapper is used below.
      _ErstelleBenoetigtenMapper(_ServerParameter);

      var positionen = Mapper.HoleAlleFuerFilter(_ServerParameter, _ErstelleFilter());

      // The five equality filters are meant to match one row; if none matches, FirstOrDefault
      // returns null, and if several match, only the first is returned.
      return positionen.FirstOrDefault();
    }

    private IList<Filterkriterium> _ErstelleFilter()
    {
      // Every criterion is a database-level equality on a kabp_ column, combined from the search
      // parameters: branch key, till, till start key, receipt number and receipt line.
      return new List<Filterkriterium>
               {
                 Filterkriterium.FilterkriteriumFuer(Filtertyp.Datenbank, Operator.Gleich,
                   "kabp_key_fili", _SuchParameter.KeyFili),
                 Filterkriterium.FilterkriteriumFuer(Filtertyp.Datenbank, Operator.Gleich,
                    "kabp_kasse", _SuchParameter.Kasse),
                 Filterkriterium.FilterkriteriumFuer(Filtertyp.Datenbank, Operator.Gleich,
                   "kabp_key_kast", _SuchParameter.Kassenstart),
                 Filterkriterium.FilterkriteriumFuer(Filtertyp.Datenbank, Operator.Gleich,
                   "kabp_bonnr", _SuchParameter.Bon),
                 Filterkriterium.FilterkriteriumFuer(Filtertyp.Datenbank, Operator.Gleich,
                   "kabp_bonpos", _SuchParameter.Bonposition),
               };
    }

    #endregion - - - - - - - - - - - - Interface Implementierung - - - - - - - - - - - -
  }
}
