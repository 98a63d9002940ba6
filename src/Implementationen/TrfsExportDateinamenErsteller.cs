/*
 * Builds the full path of a user's transfer export CSV from three parts: the folder in option
 * 5002, a Transfer subfolder, and a file named after the user id. Erstelle logs any failure and
 * returns an empty string, so callers must test for an empty string rather than catch.
 */
using System;
using System.IO;
using GlobaleDefinitionen;

namespace Implementationen
{
  public class TrfsExportDateinamenErsteller : ITrfsExportDateinamenErsteller
  {
    private readonly IOptiService _OptiService;
    private readonly IDateiBasisOperationen _DateiBasisOperationen;

    public TrfsExportDateinamenErsteller()
      : this(new OptiImplementation(), new DateiBasisOperationen())
    {
    }

    public TrfsExportDateinamenErsteller(IOptiService optiService, IDateiBasisOperationen dateiBasisOperationen)
    {
      _OptiService = optiService;
      _DateiBasisOperationen = dateiBasisOperationen;
    }

    public string Erstelle(ServerParameter serverParameter)
    {
      try
      {
        return _Erstelle(serverParameter);
      }
      catch (Exception exception)
      {
        ElvoNex.LogSchreiber.SchreibeException(ElvoNex.LogLevel.Error, exception, serverParameter.UserId, "TrfsExportDateinamenErsteller");
      }

      return string.Empty;
    }

    private string _Erstelle(ServerParameter serverParameter)
    {
      string exportPfad = _ErmittleDenExportPfad(serverParameter);

      // For example, user id abc gives TransferExport_abc.csv inside the Transfer folder.
      return _DateiBasisOperationen.FuegeZusammen(exportPfad, $"TransferExport_{serverParameter.UserId}.csv");
    }

    private string _ErmittleDenExportPfad(ServerParameter parameter)
    {
      string transferpfad = _OptiService.HoleStringWertMitDefault(parameter, 5002, string.Empty);

      if (string.IsNullOrEmpty(transferpfad))
      {
        // The exception is caught in Erstelle, which logs it and returns an empty string.
        throw new InvalidDataException("Der Transferpfad konnte nicht ermittelt werden.");
      }

      return _DateiBasisOperationen.FuegeZusammen(transferpfad, "Transfer");
    }
  }
}
