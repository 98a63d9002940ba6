/*
 * Finds the Ages record for a six-character FEDAS code in two lookups. It queries the Fges service
 * for rows whose fges_fedas equals the code and takes the first row's fges_geschlecht. It then
 * queries the Ages service for rows whose ages_geschlecht equals that value and returns the first
 * one. InitialisiereImplementation hands the same database access to both services. An invalid
 * code or an empty result gives null instead of an exception.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using ElvoNex;
using ElvoNex.Datenzugriff;
using GlobaleDefinitionen;
using Implementationen;

namespace ElvoNex.Implementationen.Artikelverwaltung
{
  public class FedasGeschlechtErmittler:IFedasGeschlechtErmittler
  {
    private readonly IFgesService _FgesService;
    private readonly IAgesService _AgesService;

    public FedasGeschlechtErmittler():this(new FgesImplementation(),new AgesImplementation())
    {
    }

    public FedasGeschlechtErmittler( IFgesService fgesService, IAgesService agesService)
    {
      _FgesService = fgesService;
      _AgesService = agesService;
    }

    public void InitialisiereImplementation(IDbZugriff dbZugriff)
    {
      _FgesService.InitialisiereImplementation(dbZugriff);
      _AgesService.InitialisiereImplementation(dbZugriff);
    }

    /// <summary>
    /// A null serverParameter throws ArgumentNullException. A code that is null, empty or not
    /// exactly six characters returns null before any query runs. If several Fges rows match, only
    /// the first row's gender is used.
    /// </summary>
    public Ages ErmittleFuer(ServerParameter serverParameter, string fedas)
    {
      if (!_PruefeParameter(serverParameter,fedas))
      {
        return null;
      }
      var fedasFilter = _ErstelleFilterFuer(fedas);
      var gefundeneFedas = _FgesService.HoleAlleFuerFilter(serverParameter, fedasFilter);
      if (gefundeneFedas == null || !gefundeneFedas.Any())
      {
        return null;
      }
      return _ErmittleArtikelgeschlechtFuer(serverParameter, gefundeneFedas.First().fges_geschlecht);
    }

    /// <summary>
    /// Returns null when the service gives null or no rows.
    /// </summary>
    private Ages _ErmittleArtikelgeschlechtFuer(ServerParameter serverParameter, int geschlecht)
    {
      var filterAges = _ErstelleFilterFuer(geschlecht);
      var gefundenesAgeSatz = _AgesService.HoleAlleFuerFilter(serverParameter, filterAges);
      if (gefundenesAgeSatz != null && gefundenesAgeSatz.Any())
      {
        return gefundenesAgeSatz.First();
      }
      return null;
    }

    private IList<Filterkriterium> _ErstelleFilterFuer(int geschlecht)
    {
      return Filterkriterium.FilterkriterienFuer<Ages>(Filtertyp.UndVerknuepft, Operator.Gleich, a => a.ages_geschlecht, geschlecht);
    }

    private IList<Filterkriterium> _ErstelleFilterFuer(string fedas)
    {
      return Filterkriterium.FilterkriterienFuer<Fges>(Filtertyp.UndVerknuepft, Operator.Gleich, f => f.fges_fedas, fedas);
    }

    /// <summary>
    /// Only the length is checked: "12345" and "1234567" fail, while any six characters, including
    /// letters, pass.
    /// </summary>
    private bool _IstGueltig(string fedas)
    {
      return !String.IsNullOrEmpty(fedas) ? fedas.Length.Equals(6) : false;
    }

    private bool _PruefeParameter(ServerParameter serverParameter, string fedas)
    {
      if (serverParameter == null) { throw new ArgumentNullException("serverParameter"); }
      return _IstGueltig(fedas);
    }
  }
}
