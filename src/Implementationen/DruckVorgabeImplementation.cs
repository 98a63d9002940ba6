/*
 * Service endpoint that returns the print settings per booking process. It rejects a null
 * parameter and asks the factory to build the settings; on any factory exception it logs the error
 * and answers with an empty dictionary.
 */
using System;
using System.Collections.Generic;
using System.ServiceModel;
using System.ServiceModel.Activation;
using ElvoNex.GlobaleDefinitionen.Artikelverwaltung;
using GlobaleDefinitionen;

namespace Implementationen
{
  [ServiceBehavior(IncludeExceptionDetailInFaults = true)]
  [AspNetCompatibilityRequirements(RequirementsMode = AspNetCompatibilityRequirementsMode.Allowed)]
  public class DruckVorgabeImplementation : IDruckVorgabeService
  {
    #region Felder

    private readonly IDruckVorgabenFabrik _DruckVorgabenFabrik;

    #endregion

    #region Konstruktoren

    public DruckVorgabeImplementation()
        : this(new DruckVorgabenFabrik()) { }

    public DruckVorgabeImplementation(IDruckVorgabenFabrik druckVorgabenFabrik)
    {
      _DruckVorgabenFabrik = druckVorgabenFabrik;
    }

    #endregion

    #region öffentliche Methoden

    [OperationBehavior(Impersonation = ImpersonationOption.Allowed)]
    public Dictionary<BuchungsVorgaenge, DruckVorgabe> Lade(ServerParameter parameter)
    {
      // The null check sits outside the try block, so a null parameter reaches the caller as an
      // exception rather than as an empty result.
      if (parameter == null) {
        throw new ArgumentNullException();
      }

      return _Lade(parameter);
    }

    #endregion

    #region private Methoden

    private Dictionary<BuchungsVorgaenge, DruckVorgabe> _Lade(ServerParameter parameter)
    {
      try {
        return _DruckVorgabenFabrik.Erstelle(parameter);
      }
      catch (Exception ex) {
        ElvoNex.LogSchreiber.SchreibeException(ex, parameter == null ? String.Empty : parameter.UserId, "IPOS");
        // The factory otherwise fills an entry for each of five processes even without stored
        // options, so an empty dictionary here marks a failure.
        return new Dictionary<BuchungsVorgaenge, DruckVorgabe>();
      }
    } 

    #endregion
  }
}
