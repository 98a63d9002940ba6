/*
 * Caches print settings per booking process for a client. Lade stores the server parameter, clears
 * the cache and fetches the settings from the print settings service; Ermittle then answers
 * lookups from that cache. Calling Ermittle before Lade, or for a process the service did not
 * return, yields a default DruckVorgabe rather than failing.
 */
using System;
using System.Collections.Generic;
using ElvoNex.GlobaleDefinitionen.Artikelverwaltung;

namespace Implementationen
{
  public class DruckVorgabenBereitsteller : IDruckVorgabenBereitsteller
  {
    #region Felder

    private readonly IDruckVorgabeService _DruckVorgabeService;
    private GlobaleDefinitionen.ServerParameter _ServerParameter;
    private Dictionary<GlobaleDefinitionen.BuchungsVorgaenge, GlobaleDefinitionen.DruckVorgabe> _DruckVorgaben;

    #endregion

    #region Konstruktoren

    public DruckVorgabenBereitsteller()
        : this(new DruckVorgabeImplementation()) { }

    public DruckVorgabenBereitsteller(IDruckVorgabeService druckVorgabeService)
    {
      _DruckVorgabeService = druckVorgabeService;
    }

    #endregion

    #region öffentliche Methoden

    public void Lade(GlobaleDefinitionen.ServerParameter serverParameter)
    {
      _PruefeServerParameter(serverParameter);
      // Clearing first means a failed load leaves an empty cache instead of the settings from an
      // earlier call.
      _Initialisiere();
      _LadeDruckVorgaben();
    }

    public GlobaleDefinitionen.DruckVorgabe Ermittle(GlobaleDefinitionen.BuchungsVorgaenge vorgang)
    {
      // The null test also covers the service having returned null.
      return _DruckVorgaben == null || !_DruckVorgaben.ContainsKey(vorgang)
               ? new GlobaleDefinitionen.DruckVorgabe()
               : _DruckVorgaben[vorgang];
    }

    #endregion

    #region private Methoden

    private void _PruefeServerParameter(GlobaleDefinitionen.ServerParameter serverParameter)
    {
      if (serverParameter == null) {
        throw new ArgumentNullException("serverParameter");
      }

      _ServerParameter = serverParameter;
    }

    private void _Initialisiere()
    {
      _DruckVorgaben = new Dictionary<GlobaleDefinitionen.BuchungsVorgaenge, GlobaleDefinitionen.DruckVorgabe>();
    }

    private void _LadeDruckVorgaben()
    {
      try {
        _DruckVorgaben = _DruckVorgabeService.Lade(_ServerParameter);
      }
      catch (Exception ex) {
        // Errors are logged and swallowed, so Lade itself does not throw when the service fails.
        ElvoNex.LogSchreiber.SchreibeException(ElvoNex.LogLevel.Error, ex, _ServerParameter.UserId, "Edifact");
      }
    }

    #endregion
  }
}
