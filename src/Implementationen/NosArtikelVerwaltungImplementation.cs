/*
 * Reads and writes NOS settings for an article, given as keyAgru and keyAaus, and a supplier,
 * using Nose, Nosl, Aaus and Lief records. Each public operation first runs the checks, which
 * store the server parameter and keys in instance fields that every private helper reads instead
 * of taking arguments. So the checks must run before any helper in the same call. Lookups also
 * keep the found Nose and Nosl records in fields, and later steps read them. SpeichereNosFuer
 * creates, updates or replaces the Nosl record, then sets the Aaus NOS flag, then transfers
 * quantities.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.ServiceModel;
using System.ServiceModel.Activation;
using ElvoNex;
using ElvoNex.Datenzugriff.Artikelverwaltung;
using GlobaleDefinitionen;

namespace Implementationen
{
  [ServiceBehavior(IncludeExceptionDetailInFaults = true), AspNetCompatibilityRequirements(RequirementsMode=AspNetCompatibilityRequirementsMode.Allowed)]
  public class NosArtikelVerwaltungImplementation : INosArtikelVerwaltungService
  {
    private readonly INoseService _NoseService;
    private readonly INoslService _NoslServive;
    private readonly INosArtikelAbesAktualisierer _NosArtikelAbesAktualisierer;
    private readonly IAausService _AausService;
    private readonly ILiefService _LiefService;
    /// <summary>
    /// These four fields are set by the check helpers at the start of each public call and
    /// overwritten by the next call.
    /// </summary>
    private ServerParameter _ServerParameter;
    private int _KeyAgru;
    private byte _KeyAaus;
    private int _KeyLief;
    /// <summary>
    /// Holds the Nose found by _HatDerLieferantenEinenNosesatz; _IstDerLieferantNosAktiv sets it
    /// back to null when no Nosl exists for article and supplier.
    /// </summary>
    private Nose _Nose;
    /// <summary>
    /// Changed only when a lookup finds a Nosl or a new one is built; the Nosl found by the last
    /// successful lookup is the one later steps read.
    /// </summary>
    private Nosl _Nosl;
    private string _Lieferant;
    
    public NosArtikelVerwaltungImplementation() :
      this(new NoseImplementation(),new NoslImplementation(),new NosArtikelAbesAktualisierer(), new AausImplementation(), new LiefImplementation())
    {   
    }

    public NosArtikelVerwaltungImplementation(INoseService nose, INoslService nosl, INosArtikelAbesAktualisierer nosArtikelAbesAktualisierer,
      IAausService aausService,ILiefService liefService)
    {
      _NoseService = nose;
      _NoslServive = nosl;
      _NosArtikelAbesAktualisierer = nosArtikelAbesAktualisierer;
      _AausService = aausService;
      _LiefService = liefService;
    }

    /// <summary>
    /// The checks run outside the try block, so invalid arguments throw to the caller, while any
    /// exception during the lookups is logged and turned into null.
    /// </summary>
    [OperationBehavior(Impersonation = ImpersonationOption.Allowed)]
    public NosInfo LiefereNosStatusFuer(ServerParameter serverParameter, int keyagru, byte keyaaus, int keylief)
    {
      _PruefServerparameter(serverParameter);
      _PruefeArtikelKeys(keyagru, keyaaus);
      _PruefeLieferantKey(keylief);

      try
      {
        return _ErstelleNosInfoMitWerten();
      }
      catch (Exception ex)
      {
        LogSchreiber.SchreibeException(ex,serverParameter.UserId, "NosArtikelVerwaltungImplementation");
        return null;
      }
    }

    /// <summary>
    /// Runs the same checks as LiefereNosStatusFuer but without a catch, so lookup exceptions reach
    /// the caller.
    /// </summary>
    [OperationBehavior(Impersonation = ImpersonationOption.Allowed)]
    public bool IstDerLieferantNosAktiv(ServerParameter serverParameter, int keyagru, byte keyaaus, int keylief)
    {
      _PruefServerparameter(serverParameter);
      _PruefeArtikelKeys(keyagru, keyaaus);
      _PruefeLieferantKey(keylief);
      return _IstDerLieferantNosAktiv();
    }

    /// <summary>
    /// Stops at the first step that reports an error and returns it; steps already done before that
    /// are not undone.
    /// </summary>
    [OperationBehavior(Impersonation = ImpersonationOption.Allowed)]
    public GlobaleDefinitionen.FehlerObjekt SpeichereNosFuer(ServerParameter serverParameter, ArtikelNosInfo artikelNosInfo, bool nosAktivBeimArtikel)
    {
      _PruefServerparameter(serverParameter);
      _PruefeArtikelNosInfo(artikelNosInfo);

      var fehler = _AktualisiereNoslWennNoetig(artikelNosInfo);
      if (fehler.HatFehler())
      {
        return fehler;
      }

      // Passes the already checked field values back through the public method, which checks them
      // again.
      fehler = SpeichereNosAktiv(_ServerParameter,_KeyAgru,_KeyAaus,nosAktivBeimArtikel);

      if (fehler.HatFehler())
      {
        return fehler;
      }

      return _AktualisiereMengen(artikelNosInfo);
    }

    /// <summary>
    /// For an invalid info no quantities are transferred, and an empty FehlerObjekt is returned,
    /// which counts as success.
    /// </summary>
    private FehlerObjekt _AktualisiereMengen(ArtikelNosInfo artikelNosInfo)
    {
      if (artikelNosInfo.IstDieInfoUngueltig())
      {
        return new FehlerObjekt();
      }

      return _NosArtikelAbesAktualisierer.UebertrageMengenInDieAbes(_ServerParameter, artikelNosInfo);
    }

    [OperationBehavior(Impersonation = ImpersonationOption.Allowed)]
    public GlobaleDefinitionen.FehlerObjekt SpeichereNosAktiv(ServerParameter serverParameter, int keyagru, byte keyaaus, bool nosAktivBeimArtikel)
    {
      _PruefServerparameter(serverParameter);
      _PruefeArtikelKeys(keyagru,keyaaus);
      return _AausService.SetzeNosAktivStatusFuer(_ServerParameter,_KeyAgru,_KeyAaus,nosAktivBeimArtikel);
    }
    
    private NosInfo _ErstelleNosInfoMitWerten()
    {
      _ErmittleNosLieferant();
      return _ErstelleNosInfo();
    }

    /// <summary>
    /// If any Nosl exists for the article, its supplier key replaces the one passed in. For
    /// example, keylief 5 with a Nosl holding 7 reports supplier 7. Lieferant is the empty string
    /// when no Lief matches.
    /// </summary>
    private void _ErmittleNosLieferant()
    {
      if (_GibtEsEinenNoslsatzFuerArtikel())
      {
        _KeyLief = _Nosl.nosl_key_lief;
      }

      var liefFilter = new List<Filterkriterium>()
      {
        _ErstelleLieferantenFilterkriterium("lief")
      };
      var lief = _LiefService.HoleAlleFuerFilter(_ServerParameter,liefFilter).FirstOrDefault();
      _Lieferant = lief == null ? string.Empty : lief.lief_kurz;
    }

    /// <summary>
    /// Order matters: _IstDerLieferantNosAktiv loads _Nose or sets it to null, and may replace
    /// _Nosl, before NosAutoAktiv and OhneStartVorgang read these fields.
    /// </summary>
    private NosInfo _ErstelleNosInfo()
    {
      var nosInfo = new NosInfo();
      nosInfo.KeyAgru = _KeyAgru;
      nosInfo.KeyAaus = _KeyAaus;
      nosInfo.KeyLief = _KeyLief;
      nosInfo.Lieferant = _Lieferant;
      nosInfo.IstDerLieferantNosAktiv = _IstDerLieferantNosAktiv();
      nosInfo.NosAktiv = _IstNosBeimArtikelAktiv();
      nosInfo.NosAutoAktiv = _IstNoseAutoAktiv();
      nosInfo.OhneStartVorgang = _Nosl != null && _Nosl.nosl_ohne_startvorgang;
      return nosInfo;
    }
    
    /// <summary>
    /// The article-only lookup also loads _Nosl, which the update branch then reads.
    /// </summary>
    private FehlerObjekt _AktualisiereNoslWennNoetig(ArtikelNosInfo artikelNosInfo)
    {
      if (_GibtEsEinenNoslsatzFuerArtikel())
      {
        return _AktualisiereNoslFuerLieferanten(artikelNosInfo);
      }
      else
      {
        return _SpeichereNeuenNosl(artikelNosInfo);
      }
    }

    private bool _GibtEsEinenNoslsatzFuerArtikel()
    {
      return _GibtEsEinenNoslsatz(_ErstelleNoslFilterOhneLieferant());
    }

    /// <summary>
    /// Takes the first record returned and stores it in _Nosl; a null or empty list gives false.
    /// </summary>
    private bool _GibtEsEinenNoslsatz(IList<Filterkriterium> filter)
    {
      var noslListe = _NoslServive.HoleAlleFuerFilter(_ServerParameter, filter);
      if (noslListe == null || !noslListe.Any())
      {
        return false;
      }

      _Nosl = noslListe[0];
      return true;
    }

    /// <summary>
    /// A Nosl for the same supplier is updated in place; one for another supplier is replaced.
    /// </summary>
    private FehlerObjekt _AktualisiereNoslFuerLieferanten(ArtikelNosInfo artikelNosInfo)
    {
      if (_SindDieNosMengenFuerDenAktuellenLieferanten())
      {
        return _AktualisiereNoslStartvorgang(artikelNosInfo);
      }
      else
      {
        return _ErzeugeNeuenNoslSatzFuerLieferanten(artikelNosInfo);
      }
    }

    /// <summary>
    /// Deletes every Nosl of the article for any supplier, then inserts a new one for the current
    /// supplier; if the delete fails, nothing is inserted.
    /// </summary>
    private FehlerObjekt _ErzeugeNeuenNoslSatzFuerLieferanten(ArtikelNosInfo artikelNosInfo)
    {
      var fehler = _NoslServive.LoescheFuerFilter(_ServerParameter, _ErstelleNoslFilterOhneLieferant());
      if (fehler.HatFehler())
      {
        return fehler;
      }

      fehler = _SpeichereNeuenNosl(artikelNosInfo);
      return fehler;
    }

    /// <summary>
    /// Saves only when the OhneStartVorgang flag actually changes; otherwise it returns an empty
    /// FehlerObjekt without a save.
    /// </summary>
    private FehlerObjekt _AktualisiereNoslStartvorgang(ArtikelNosInfo artikelNosInfo)
    {
      if (_Nosl.nosl_ohne_startvorgang != artikelNosInfo.OhneStartVorgang)
      {
        _Nosl.nosl_ohne_startvorgang = artikelNosInfo.OhneStartVorgang;
        return _NoslServive.Speichere(_ServerParameter,_Nosl);
      }
      return new FehlerObjekt();
    }

    /// <summary>
    /// Example: a Nosl with nosl_key_lief 7 and a request for supplier 7 gives true, and a request
    /// for supplier 9 gives false.
    /// </summary>
    private bool _SindDieNosMengenFuerDenAktuellenLieferanten()
    {
      return _Nosl.nosl_key_lief == _KeyLief;
    }

    private FehlerObjekt _SpeichereNeuenNosl(ArtikelNosInfo artikelNosInfo)
    {
      _ErstelleNeuenNoslSatzMitWerten(artikelNosInfo);
      return _NoslServive.Speichere(_ServerParameter,_Nosl);
    }

    /// <summary>
    /// Builds the record from the checked keys and the server parameter's Mandant and Editor,
    /// stamped with the current time and marked Neu, so that Speichere receives a record not yet
    /// stored.
    /// </summary>
    private void _ErstelleNeuenNoslSatzMitWerten(ArtikelNosInfo artikelNosInfo)
    {
      _Nosl = new Nosl()
      {
        nosl_key_lief = _KeyLief,
        nosl_key_agru = _KeyAgru,
        nosl_key_aaus = _KeyAaus,
        nosl_mandant = _ServerParameter.Mandant,
        nosl_editor = _ServerParameter.Editor,
        nosl_editdat = DatumsBereitsteller.Jetzt(),
        nosl_ohne_startvorgang = artikelNosInfo.OhneStartVorgang,
        Status = ElementStatus.Neu
      };
    }

    /// <summary>
    /// True whenever the supplier has a Nose that is active today; the Nosl check only decides
    /// whether _Nose is kept, and it is set to null when no Nosl exists for article and supplier.
    /// </summary>
    private bool _IstDerLieferantNosAktiv()
    {
      if (!_HatDerLieferantenEinenNosesatz())
      {
        return false;
      }

      if (_GibtEsEinenNoslsatzFuerArtikelUndLieferant())
      {
        return true;
      }

      _Nose = null;
      return true;
    }

    private bool _GibtEsEinenNoslsatzFuerArtikelUndLieferant()
    {
      return _GibtEsEinenNoslsatz(_ErstelleNoslFilterMitLieferant());
    }
    
    private bool _HatDerLieferantenEinenNosesatz()
    {
      var noseListe = _NoseService.HoleAlleFuerFilter(_ServerParameter, _ErstelleNoseFilter());
      if (noseListe == null || !noseListe.Any())
      {
        return false;
      }

      _Nose = noseListe[0];
      // The supplier counts only if its first Nose record is active today, not merely present.
      return _IstNoseAutoAktiv();
    }

    /// <summary>
    /// Compares against today's date without time: the record must be flagged active, start on or
    /// before today, and have no end date or one not before today. Example: start yesterday and end
    /// null gives true.
    /// </summary>
    private bool _IstNoseAutoAktiv()
    {
      var jetzt = DatumsBereitsteller.Jetzt().Date;

      if (_Nose != null && _Nose.nose_aktiv 
        && _Nose.nose_start_datum <= jetzt 
        && (_Nose.nose_end_datum == null || _Nose.nose_end_datum >= jetzt))
      {
        return true;
      }

      return false;
    }

    /// <summary>
    /// Reads the first Aaus of the article; no record or a null flag gives false.
    /// </summary>
    private bool _IstNosBeimArtikelAktiv()
    {
      var aaus = _AausService.HoleAlleFuerFilter(_ServerParameter, _ErstelleArtikelFilter("aaus"));
      if (aaus == null || aaus.Count == 0)
      {
        return false;
      }

        return aaus[0].aaus_nos_aktiv ?? false;
    }

    private void _PruefServerparameter(ServerParameter serverParameter)
    {
      if (serverParameter == null)
      {
        throw new ArgumentNullException("serverParameter");
      }

      _ServerParameter = serverParameter;
    }

    /// <summary>
    /// Rejects a null info or one the info itself reports as invalid, then checks and stores its
    /// keys like the other operations.
    /// </summary>
    private void _PruefeArtikelNosInfo(ArtikelNosInfo artikelNosInfo)
    {
      if (artikelNosInfo == null)
      {
        throw new ArgumentNullException("artikelNosInfo");
      }
      if (artikelNosInfo.IstArtikelOderLieferantUngueltig())
      {
        throw new ArgumentException("Ungültge ArtikelNosInfo bei NosArtikelVerwaltungImplementation");
      }

      _PruefeArtikelKeys(artikelNosInfo.KeyAgru, artikelNosInfo.KeyAaus);
      _PruefeLieferantKey(artikelNosInfo.KeyLief);
    }

    /// <summary>
    /// Keys below 1 throw, so 0 is rejected; both fields are stored only after both checks pass.
    /// </summary>
    private void _PruefeArtikelKeys(int keyagru, byte keyaaus)
    {
      if (keyagru < 1)
      {
        throw new ArgumentException("Ungültiger ArtikelKey bei NosArtikelVerwaltungImplementation");
      }

      if (keyaaus < 1)
      {
        throw new ArgumentException("Ungültiger ArtikelAusführung bei NosArtikelVerwaltungImplementation");
      }
      _KeyAgru = keyagru;
      _KeyAaus = keyaaus;
    }

    /// <summary>
    /// A supplier key below 1 throws; otherwise it is stored for the filters and the new Nosl.
    /// </summary>
    private void _PruefeLieferantKey(int keylief)
    {
      if (keylief < 1)
      {
        throw new ArgumentException("Ungültiger LieferantenKey bei NosArtikelVerwaltungImplementation");
      }
      _KeyLief = keylief;
    }

    private List<Filterkriterium> _ErstelleNoseFilter()
    {
      return new List<Filterkriterium>() 
      {
        _ErstelleLieferantenFilterkriterium("nose")
      };
    }
    
    /// <summary>
    /// Narrows the article filter with the current supplier key, so that only a Nosl for this exact
    /// article and supplier is found.
    /// </summary>
    private List<Filterkriterium> _ErstelleNoslFilterMitLieferant()
    {
      var filter = _ErstelleNoslFilterOhneLieferant();
      filter.Add(_ErstelleLieferantenFilterkriterium("nosl"));
      return filter;
    }

    /// <summary>
    /// Matches a Nosl of the article for any supplier.
    /// </summary>
    private List<Filterkriterium> _ErstelleNoslFilterOhneLieferant()
    {
      return _ErstelleArtikelFilter("nosl"); // wegen unterschiedlichen Feldnamen wie z.B. nosl_key_agru
    }

    /// <summary>
    /// Field names are built from the prefix: "nosl" gives nosl_key_aaus and nosl_key_agru. Both
    /// criteria must match.
    /// </summary>
    private List<Filterkriterium> _ErstelleArtikelFilter(string tabelle)
    {
      return new List<Filterkriterium>() 
      {
        new Filterkriterium()
        {
          Filtertyp = Filtertyp.Und,
          Operator = Operator.Gleich,
          Tabellenfeld = tabelle + "_key_aaus",
          Wert = _KeyAaus
        },
        new Filterkriterium()
        {
          Filtertyp = Filtertyp.Und,
          Operator = Operator.Gleich,
          Tabellenfeld = tabelle + "_key_agru",
          Wert = _KeyAgru
        }
      };
    }

    /// <summary>
    /// Matches the stored _KeyLief in the table's _key_lief column, so it reflects any change made
    /// by _ErmittleNosLieferant.
    /// </summary>
    private Filterkriterium _ErstelleLieferantenFilterkriterium(string tabelle)
    {
      return    new Filterkriterium()
        {
          Filtertyp = Filtertyp.Und,
          Operator = Operator.Gleich,
          Tabellenfeld = tabelle + "_key_lief",
          Wert = _KeyLief
        };
    }
  }
}
