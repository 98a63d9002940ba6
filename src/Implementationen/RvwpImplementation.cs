/*
 * Provides the WCF service for return records (Rvwp), delegating each operation to an IRvwpMapper.
 * The status-setting methods return the mapper's current error messages, or an empty FehlerObjekt
 * when there are none, so those callers never receive null. List arguments of integer keys are
 * joined into one comma-separated string before they reach the mapper. The two read operations for
 * key figures and return quantities catch every exception, log it, and return null, while the
 * other operations let exceptions propagate.
 */
using System;
using System.Collections.Generic;
using System.ServiceModel;
using System.ServiceModel.Activation;
using ElvoNex;
using ElvoNex.Datenzugriff;
using ElvoNex.GlobaleDefinitionen.Artikelverwaltung.Abbildungen.Artikel;
using GlobaleDefinitionen;
using ElvoNex.GlobaleDefinitionen.Artikelverwaltung.Backend;

namespace Implementationen
{
  [ ServiceBehavior(IncludeExceptionDetailInFaults = true)]
	[AspNetCompatibilityRequirements(RequirementsMode = AspNetCompatibilityRequirementsMode.Allowed)]
public class RvwpImplementation : ImplementationenBasis<Rvwp, IRvwpMapper>, IRvwpService, IImplementation<Rvwp>
  {
    #region - - - - - - - - - - - - Konstruktoren - - - - - - - - - - - -

    /// <summary>
    /// Constructs a concrete RvwpMapper directly; the other constructors accept any IRvwpMapper,
    /// and one also takes a session factory.
    /// </summary>
    public
      RvwpImplementation()
      : base(new RvwpMapper())
    { }

    public
      RvwpImplementation(IRvwpMapper mapper)
      : base(mapper)
    {
    }

    public RvwpImplementation(IRvwpMapper mapper, IDbSessionFactory sessionFactory)
      : base(mapper, sessionFactory)
    {
    }

    #endregion - - - - - - - - - - - - Konstruktoren - - - - - - - - - - - -

    #region - - - - - - - - - - - - Interface IRvwpService - - - - - - - - - - - -

    [OperationBehavior(Impersonation = ImpersonationOption.Allowed)]
    public FehlerObjekt AktualisiereRetoureNachDemDrucken(ServerParameter serverParameter, int keyRvwp,
                                                          string retourennummer, int posnr,
                                                          byte statusLieferant)
    {
      Mapper.AktualisiereRetoureNachDemDrucken(serverParameter, keyRvwp, retourennummer,
                                               posnr, statusLieferant);

      // The mapper reports errors through AktuelleFehlermeldungen rather than a return value; the
      // null fallback guarantees an error object that callers can query.
      return Mapper.AktuelleFehlermeldungen ?? new FehlerObjekt();
    }
    [OperationBehavior(Impersonation = ImpersonationOption.Allowed)]
    public FehlerObjekt SetzeStatusLieferant(ServerParameter serverParameter, int keyRvwp, byte status)
    {
      Mapper.SetzeStatusLieferant(serverParameter, keyRvwp, status);

      return Mapper.AktuelleFehlermeldungen ?? new FehlerObjekt();
    }

    [OperationBehavior(Impersonation = ImpersonationOption.Allowed)]
    public FehlerObjekt SetzeStatusLieferantZurueck(ServerParameter serverParameter, IList<int> keyRvwp, int? keyWunsch)
    {
      // The key list travels as one string, so keys 3, 7 and 12 become "3,7,12"; keyWunsch may be
      // null and is passed on unchanged.
      Mapper.SetzeStatusLieferantZurueck(serverParameter, string.Join(",", keyRvwp), keyWunsch);

      return Mapper.AktuelleFehlermeldungen ?? new FehlerObjekt();
    }

    [OperationBehavior(Impersonation = ImpersonationOption.Allowed)]
    public IList<Rvwp> HoleRetourenFuer(ServerParameter serverParameter, IList<int> keyRvwp)
    {
      // Builds a single SelectIn criterion on rvwp_key_rvwp from the joined keys, so one query
      // returns all requested return records.
      var filter = Filterkriterium.FilterkriterienFuer(Filtertyp.Datenbank, Operator.SelectIn,
                                           "rvwp_key_rvwp", string.Join(",", keyRvwp));

      return Mapper.HoleAlleFuerFilter(serverParameter, filter); 
    }

    [OperationBehavior(Impersonation = ImpersonationOption.Allowed)]
    public FehlerObjekt UpdateListeRvwp(ServerParameter serverParameter, IList<Rvwp> elemente)
    {
      // Unlike the status methods, the update methods return the mapper's result directly, without
      // the empty-object fallback.
      return Mapper.UpdateListeRvwp(serverParameter, elemente);
    }

    [OperationBehavior(Impersonation = ImpersonationOption.Allowed)]
    public FehlerObjekt UpdateGutschein(ServerParameter serverParameter, int keyRvwp, int? keyGuts, decimal? gutscheinwert, byte? antwortart)
    {
      return Mapper.UpdateGutschein(serverParameter, keyRvwp, keyGuts, gutscheinwert, antwortart);
    }

    [OperationBehavior(Impersonation = ImpersonationOption.Allowed)]
    public KennzahlenWerteRvwp HoleKennzahlenWerte(ServerParameter parameter, int keyAgru, byte keyAaus)
    {
      // Any exception from the mapper is swallowed here, so a null result can mean either a
      // failure or nothing found.
      try
      {
        return Mapper.HoleKennzahlenWerte(parameter, keyAgru, keyAaus);
      }
      catch (Exception e)
      {
        // Logs under the caller's user id, or an empty string when no server parameters were
        // given, with the fixed tag "IPOS".
        ElvoNex.LogSchreiber.SchreibeException(e, parameter == null ? string.Empty : parameter.UserId, "IPOS");
        return null;
      }
    }

    [OperationBehavior(Impersonation = ImpersonationOption.Allowed)]
    public IList<Rvwp> HoleRetourenmenge(ServerParameter parameter, string tabellenname, IList<Filterkriterium> filterZeitraum)
    {
      try
      {
        return Mapper.HoleRetourenmenge(parameter, tabellenname, filterZeitraum);
      }
      catch (Exception e)
      {
        // Same logging and null result as for the key figures, so both read operations fail
        // silently toward the client.
        ElvoNex.LogSchreiber.SchreibeException(e, parameter == null ? string.Empty : parameter.UserId, "IPOS");
        return null;
      }
    }

    #endregion - - - - - - - - - - - - Interface IRvwpService - - - - - - - - - - - -
  }
}
