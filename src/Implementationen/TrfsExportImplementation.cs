/*
 * Exposes the transfer export as a WCF service operation. It first builds a file name for the
 * calling user, then the position mapper gathers the data selected by the filter and writes it to
 * that file. On success the result carries the file name. An empty name becomes a failure with the
 * localized VorgangFehlgeschlagen text. Any exception becomes a failure carrying that exception.
 */
using System;
using System.ServiceModel;
using System.ServiceModel.Activation;
using ElvoNex.Datenzugriff;
using ElvoNex.Datenzugriff.Artikelverwaltung;
using ElvoNex.Resourcen;
using GlobaleDefinitionen;

namespace Implementationen
{
  /// <summary>
  /// Exception details are included in the faults sent back to WCF clients.
  /// </summary>
  [ServiceBehavior(IncludeExceptionDetailInFaults = true)]
  [AspNetCompatibilityRequirements(RequirementsMode = AspNetCompatibilityRequirementsMode.Allowed)]
  public class TrfsExportImplementation : ITrfsExportService
  {
    private readonly ITrfsPositionMapper _Mapper;
    private readonly ITrfsExportDateinamenErsteller _DateinamenErsteller;

    /// <summary>
    /// Gets the mapper from DatenMapperFabrik and creates the file name builder directly.
    /// </summary>
    public TrfsExportImplementation()
      : this(DatenMapperFabrik.Erzeuge<ITrfsPositionMapper>(), new TrfsExportDateinamenErsteller())
    {
    }

    public TrfsExportImplementation(ITrfsPositionMapper mapper, ITrfsExportDateinamenErsteller dateinamenErsteller)
    {
      _Mapper = mapper;
      _DateinamenErsteller = dateinamenErsteller;
    }

    [OperationBehavior(Impersonation = ImpersonationOption.Allowed)]
    public Ergebnis<string> ExportiereDatenFuer(ServerParameter serverParameter, TrfsAuswahlFilterParameter filterParameter)
    {
      try
      {
        string dateiname = _Exportiere(serverParameter, filterParameter);

        if (string.IsNullOrEmpty(dateiname))
        {
          return Ergebnis<string>.Fehlschlag(StaticsResourcen.Resourcen["VorgangFehlgeschlagen"], null);
        }

        return Ergebnis<string>.Erfolg(dateiname);
      }
      catch (Exception exception)
      {
        return Ergebnis<string>.Fehlschlag(exception);
      }
    }

    private string _Exportiere(ServerParameter serverParameter, TrfsAuswahlFilterParameter filterParameter)
    {
      // The name is built before the mapper runs, and the empty-name check in ExportiereDatenFuer
      // happens only after the mapper has been called with it.
      string dateiname = _DateinamenErsteller.Erstelle(serverParameter);

      _Mapper.ErmittleUndSchreibeDaten(serverParameter, filterParameter, dateiname);

      return dateiname;
    }
  }
}
