/*
 * Resolves the season number and key of a Brie from its season name, and can also look up the
 * standard season on its own. ErmittelSaison stores the server parameters and, on first use, loads
 * all Sais records into _Saisons. That list stays cached for later calls on the same instance; a
 * failed load leaves it null, so the next call retries. Names starting with FS or HW are matched
 * by year with Jahreskennzeichen 1 or 2. STANDARD and ALTWARE read a season number from option 135
 * or 134 and match it with Jahreskennzeichen 3. An empty returned string means success.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ElvoNex;
using ElvoNex.Backend.Basis;
using ElvoNex.Resourcen;
using GlobaleDefinitionen;
using Implementationen;
using IDbZugriff = ElvoNex.Datenzugriff.IDbZugriff;

namespace ElvoNex.Implementationen.Artikelverwaltung.Standardbridge
{
  public class BrieSaisonErmittler : IBrieSaisonErmittler
  {
    private readonly IOptiService _OptiImplementation;
    private readonly ISaisImplementation _SaisImplementation;
    private readonly IWinWaResourcenManager _ResourcenManager;
    /// <summary>
    /// Holds the localized error of the current call; it is reset at the start of each public call
    /// and is what ErmittelSaison returns.
    /// </summary>
    private string _Fehler;
    private List<Sais> _Saisons;
    /// <summary>
    /// Cached season numbers for options 135 and 134; null or -1 makes the next lookup read the
    /// option again.
    /// </summary>
    private int? _SaisonStandardware;
    private int? _SaisonAltware;
    private ServerParameter _ServerParameter;

    /// <summary>
    /// Saison and SaisonKey hold the last match found; ErmittelSaison copies them onto the Brie.
    /// </summary>
    public byte? Saison { get; private set; }

    public int? SaisonKey { get; private set; }

    public BrieSaisonErmittler()
      : this(new SaisImplementation(), new OptiImplementation(), new WinWaResourcenManager())
    {
    }

    public BrieSaisonErmittler(ISaisImplementation saisImplementation, IOptiService optiImplementation,
      IWinWaResourcenManager resourcenManager)
    {
      _SaisImplementation = saisImplementation;
      _OptiImplementation = optiImplementation;
      _ResourcenManager = resourcenManager;
    }

    public void InitialisiereImplementation(IDbZugriff dbZugriff)
    {
      _SaisImplementation.InitialisiereImplementation(dbZugriff);
      _OptiImplementation.InitialisiereImplementation(dbZugriff);
    }

    /// <summary>
    /// Returns an empty string on success and the localized message when no standard season is
    /// found or the lookup throws. Saison and SaisonKey are cleared first, so a failure leaves them
    /// null.
    /// </summary>
    public string HoleStandardSaison(ServerParameter serverParameter)
    {
      _Fehler = string.Empty;
      Saison = null;
      SaisonKey = null;

      try
      {
        _ResourcenManager.SetzeKulturAusSprache(serverParameter.Sprache);
        Sais saison = _SaisImplementation.ErmittleSaisonStandardware(serverParameter);

        if (saison == null)
        {
          return _ResourcenManager["DieStandardSaisonkonnteausderDBnichtermitteltwerden"];
        }

        Saison = saison.sais_saison;
        SaisonKey = saison.sais_key_saison;

        return string.Empty;
      }
      catch (Exception exception)
      {
        LogSchreiber.SchreibeException(LogLevel.Error, exception, "User", "SaisonErmittler");
      }

      return _ResourcenManager["DieStandardSaisonkonnteausderDBnichtermitteltwerden"];
    }

    public string ErmittelSaison(ServerParameter serverParameter, Brie brie)
    {
      _ResourcenManager.SetzeKulturAusSprache(serverParameter.Sprache);
      _Fehler = String.Empty;
      _ServerParameter = serverParameter;

      // A Brie that already carries both a season number and a key is left untouched.
      if (brie.brie_sais_sais != null && brie.brie_key_saison != null)
      {
        return String.Empty;
      }

      // Without a season name there is nothing to match, which counts as success.
      if (String.IsNullOrEmpty(brie.brie_saisonname))
      {
        return String.Empty;
      }

      if (_Saisons == null)
      {
        _HoleAlleSaison();

        if (!String.IsNullOrEmpty(_Fehler))
        {
          return _Fehler;
        }
      }

      _ErmittelSaison(brie);

      return _Fehler;
    }

    private void _ErmittelSaison(Brie brie)
    {
      try
      {
        short? jahr = null;
        int? saison = null;
        int jzkz = _ErmittelJahreskennzeichen(brie.brie_saisonname);

        if (jzkz != 3)
        {
          // Reads four characters from index 3 as the year, e.g. FS-2024 gives 2024; names shorter
          // than seven characters throw and reach the catch below.
          jahr = Convert.ToInt16(brie.brie_saisonname.Substring(3, 4));

          if (_IstDasJahrNichtGueltig(jahr))
          {
            _Fehler = _ResourcenManager["UngueltigesJahrImSaisonnamen"];

            return;
          }
        }
        else
        {
          saison = _ErmittelGanzjahresaison(brie);

          // -1 means the name or the option lookup failed and _Fehler is already set.
          if (saison == -1 && saison != null)
          {
            return;
          }
        }

        _ErmittelSaison(jzkz, jahr, saison);

        if (!String.IsNullOrEmpty(_Fehler))
        {
          return;
        }

        // Reached only when the lookup left no error in _Fehler.
        brie.brie_key_saison = SaisonKey;
        brie.brie_sais_sais = Saison;
      }
      catch (Exception exception)
      {
        _Fehler = _ResourcenManager["SaisonKonnteNichtErmitteltWerden"];
        LogSchreiber.SchreibeException(LogLevel.Error, exception, "User", "SaisonErmittler");
      }
    }

    private bool _IstDasJahrNichtGueltig(short? jahr)
    {
      // Accepts only years within five of the current year, e.g. in 2025 the range 2020 to 2030.
      return jahr < DateTime.Now.AddYears(-5).Year || jahr > DateTime.Now.AddYears(5).Year;
    }

    private int _ErmittelGanzjahresaison(Brie brie)
    {
      int opti = _ErmittelSaisonOptionsNr(brie);

      if (opti == -1)
      {
        _Fehler = _ResourcenManager["UngueltigeSaisonbezeichnung"];

        return -1;
      }

      return _HoleOptionswert(opti);
    }

    private int _HoleOptionswert(int opti)
    {
      if (opti == 135)
      {
        if (!_SaisonStandardware.HasValue || _SaisonStandardware.Value == -1)
        {
          _SaisonStandardware = _HoleOptionswertAusDb(opti);
        }

        return _SaisonStandardware.Value;
      }

      if (opti == 134)
      {
        if (!_SaisonAltware.HasValue || _SaisonAltware.Value == -1)
        {
          _SaisonAltware = _HoleOptionswertAusDb(opti);
        }

        return _SaisonAltware.Value;
      }

      return _HoleOptionswertAusDb(opti);
    }

    private int _ErmittelJahreskennzeichen(string saisonname)
    {
      // Only the first two characters count, compared after upper-casing; names shorter than two
      // characters throw here.
      if (saisonname.Substring(0, 2).ToUpper() == "FS")
      {
        return 1;
      }
      else if (saisonname.Substring(0, 2).ToUpper() == "HW")
      {
        return 2;
      }
      else
      {
        return 3;
      }
    }

    private int _ErmittelSaisonOptionsNr(Brie brie)
    {
      // Compares the whole name after upper-casing, so e.g. Standard maps to option 135 and any
      // other name returns -1.
      switch (brie.brie_saisonname.ToUpper())
      {
        case "STANDARD":
          return 135;
        case "ALTWARE":
          return 134;
      }
      return -1;
    }

    private int _HoleOptionswertAusDb(int option)
    {
      try
      {
        // -1 is the default for a missing option, so any negative value is treated as a failed
        // read.
        int opti = _OptiImplementation.HoleIntWertMitDefault(_ServerParameter, option, -1);

        if (opti >= 0)
        {
          return opti;
        }
        else
        {
          _Fehler = _ResourcenManager["SaisonOptionenkonntennichtermitteltwerden"];
        }
      }
      catch (Exception exception)
      {
        _Fehler = _ResourcenManager["SaisonOptionenkonntennichtermitteltwerden"];
        LogSchreiber.SchreibeException(LogLevel.Error, exception, "User", "SaisonErmittler");
      }

      return -1;
    }

    private void _ErmittelSaison(int jzkz, short? jahr, int? saison)
    {
      try
      {
        IEnumerable<Sais> saisons = null;

        if (jahr != null)
        {
          // FS/HW names compare the year of sais_von; STANDARD/ALTWARE compare the season number,
          // both within the same Jahreskennzeichen.
          saisons = _Saisons.Where(x => x.sais_jzkz == jzkz && x.sais_von.Year == jahr);
        }

        if (saison != null)
        {
          saisons = _Saisons.Where(x => x.sais_jzkz == jzkz && x.sais_saison == saison);
        }

        // No match and several matches are both errors, e.g. two HW seasons starting in 2024 make
        // the name ambiguous.
        if (saisons == null || saisons.Count() != 1)
        {
          _Fehler = _ResourcenManager["SaisonKonnteNichtErmitteltWerden"];

          return;
        }

        Sais saisonsZuordnung = saisons.First();
        SaisonKey = saisonsZuordnung.sais_key_saison;
        Saison = saisonsZuordnung.sais_saison;
      }
      catch (Exception exception)
      {
        LogSchreiber.SchreibeException(LogLevel.Error, exception, "User", "SaisonErmittler");
      }
    }

    private void _HoleAlleSaison()
    {
      try
      {
        IEnumerable<Sais> saisons = _SaisImplementation.HoleAlle(_ServerParameter);

        // An empty season table counts as a failure and leaves _Saisons null.
        if (saisons == null || !saisons.Any())
        {
          _Fehler = _ResourcenManager["SaisonKonnteNichtErmitteltWerden"];

          return;
        }

        _Saisons = saisons.ToList();
      }
      catch (Exception exception)
      {
        _Fehler = _ResourcenManager["SaisonKonnteNichtErmitteltWerden"];
        LogSchreiber.SchreibeException(LogLevel.Error, exception, "User", "SaisonErmittler");
      }
    }
  }
}
