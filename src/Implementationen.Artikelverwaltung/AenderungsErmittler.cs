/*
 * Loads the stored state of an article, that is its Agru, Aaus, Attr and Ambm records, through
 * four services with equality filters and keeps them in fields. The article comparer then lists
 * the differences between an incoming article and that stored state. The instance is stateful:
 * Initialisiere prepares the services, LadeOriginalartikel fills the fields, and Ermittle compares
 * against whatever the last load left there. Each load overwrites all four fields, so one instance
 * holds the baseline of only one article at a time.
 */
using System.Collections.Generic;
using System.Linq;
using ElvoNex.Datenzugriff;
using ElvoNex.GlobaleDefinitionen.Artikelverwaltung;
using GlobaleDefinitionen;

namespace Implementationen.Artikelverwaltung
{
  /// <summary>
  /// Klasse zur Ermittlung aller Änderungen zu einem Artikel
  /// </summary>
  public class AenderungsErmittler : IAenderungsErmittler
  {
    #region Felder

    private readonly IArtikelVergleicher _ArtikelVergleicher;
    private readonly IAgruService _AgruService;
    private readonly IAausService _AausService;
    private readonly IAttrService _AttrService;
    private readonly IAmbmService _AmbmService;
    /// <summary>
    /// These fields hold the baseline from the most recent load and are visible to derived classes.
    /// They are null until the first load, except the minimum order quantity, which a load always
    /// sets to an object.
    /// </summary>
    protected Agru _Grunddaten;
    protected Aaus _Ausfuehrung;
    protected Attr _Attribute;
    protected Ambm _ArtikelMindestbestellmenge;

    #endregion

    #region Konstruktoren

    /// <summary>
    /// Standard-Konstruktor
    /// </summary>
    public AenderungsErmittler()
      : this(new ArtikelVergleicher(),
             new AgruImplementation(),
             new AausImplementation(),
             new AttrImplementation(),
             new AmbmImplementation()) { }

    /// <summary>
    /// Konstruktor
    /// </summary>
    public AenderungsErmittler(IArtikelVergleicher artikelVergleicher,
                               IAgruService agruService,
                               IAausService aausService,
                               IAttrService attrService,
                               IAmbmService ambmService)
    {
      _ArtikelVergleicher = artikelVergleicher;
      _AgruService = agruService;
      _AausService = aausService;
      _AttrService = attrService;
      _AmbmService = ambmService;
    }

    #endregion

    #region öffentliche Methoden

    #region Interface IAenderungsErmittler

    public void Initialisiere(IDbZugriff dbZugriff)
    {
      _AgruService.InitialisiereImplementation(dbZugriff);
      _AausService.InitialisiereImplementation(dbZugriff);
      _AttrService.InitialisiereImplementation(dbZugriff);
      _AmbmService.InitialisiereImplementation(dbZugriff);
    }

    public GlobaleDefinitionen.FehlerObjekt LadeOriginalartikel(GlobaleDefinitionen.ServerParameter paramter,
                                                                Artikeldaten artikel)
    {
      // Loads the stored records by the incoming article's keys, so the incoming Grunddaten and
      // Ausfuehrung must not be null.
      _LadeArtikel(paramter, artikel.Grunddaten.agru_key_agru, artikel.Ausfuehrung.aaus_key_aaus);

      // Flags a changed agru_gg on the prices when the incoming value differs from the stored one;
      // nothing is flagged when the article has no prices or no stored record was found.
      if (artikel.Artikelpreise != null && _Grunddaten != null && artikel.Grunddaten.agru_gg != _Grunddaten.agru_gg) {
        artikel.Artikelpreise.GroessengangHatSichGeaendert = true;
      }

      // Lookup results are not reported; a normal return is an empty error object.
      return new GlobaleDefinitionen.FehlerObjekt();
    }

    /// <summary>
    /// Returns the loaded records as a fresh Artikeldaten without prices; fields may be null when
    /// nothing matched, except the minimum order quantity.
    /// </summary>
    public Artikeldaten LadeOriginalartikel(GlobaleDefinitionen.ServerParameter paramter, int keyAgru, byte keyAaus)
    {
      _LadeArtikel(paramter, keyAgru, keyAaus);
      return new Artikeldaten {Grunddaten = _Grunddaten, Ausfuehrung = _Ausfuehrung, Attribute = _Attribute, ArtikelMindestBestellMenge = _ArtikelMindestbestellmenge};
    }

    private void _LadeArtikel(GlobaleDefinitionen.ServerParameter serverparamter, int keyAgru, byte keyAaus)
    {
      _Grunddaten = _AgruService.HoleArtikelFuer(serverparamter, keyAgru);
      _Ausfuehrung = _HoleAusfuehrung(serverparamter, keyAgru, keyAaus);
      _Attribute = _HoleAttribute(serverparamter, keyAgru, keyAaus);
      // Must come last, because the minimum order quantity filter reads the Grunddaten and
      // Ausfuehrung just loaded.
      _ArtikelMindestbestellmenge = _HoleMindestbestellmenge(serverparamter);
    }

    private Ambm _HoleMindestbestellmenge(GlobaleDefinitionen.ServerParameter serverparamter)
    {
      // Without both parent records no filter can be built, so an empty Ambm is returned instead
      // of null.
      if (_Grunddaten == null || _Ausfuehrung == null) {
        return new Ambm();
      }

      IList<Filterkriterium> filter = _ErstelleAmbmFilter();
      var liste = _AmbmService.HoleAlleFuerFilter(serverparamter, filter);
      // A missing or empty result also yields an empty Ambm, so the field is never null after a
      // load.
      if (liste == null || liste.FirstOrDefault() == null) {
        return new Ambm();
      }

      return liste.FirstOrDefault();
    }

    /// <summary>
    /// Matches on the agru key, the aaus key and the supplier key taken from the stored Grunddaten,
    /// not from the incoming article.
    /// </summary>
    private IList<Filterkriterium> _ErstelleAmbmFilter()
    {
      return new List<Filterkriterium>
             {
                 new Filterkriterium
                 {
                     Filtertyp = Filtertyp.Normal,
                     Operator = Operator.Gleich,
                     Tabellenfeld = "ambm_key_agru",
                     Wert = _Grunddaten.agru_key_agru
                 },
                 new Filterkriterium
                 {
                     Filtertyp = Filtertyp.Normal,
                     Operator = Operator.Gleich,
                     Tabellenfeld = "ambm_key_aaus",
                     Wert = _Ausfuehrung.aaus_key_aaus
                 },
                 new Filterkriterium
                 {
                     Filtertyp = Filtertyp.Normal,
                     Operator = Operator.Gleich,
                     Tabellenfeld = "ambm_key_lief",
                     Wert = _Grunddaten.agru_key_lief
                 }
             };
    }

    public IList<Aenderung> Ermittle(ServerParameter paramter, Artikeldaten artikel)
    {
      // Ignores the server parameter and compares only against the fields filled by the last load;
      // without a prior load the comparer receives nulls.
      return _ArtikelVergleicher.Vergleiche(artikel, _Grunddaten, _Ausfuehrung, _Attribute);
    }

    #endregion

    #endregion

    #region private Methoden

    private Aaus _HoleAusfuehrung(GlobaleDefinitionen.ServerParameter paramter, int keyAgru, byte keyAaus)
    {
      var liste = _AausService.HoleAlleFuerFilter(paramter, _ErstelleAausFilter(keyAgru, keyAaus));
      // The first match wins; an empty result gives null, which in turn makes the minimum order
      // quantity an empty Ambm.
      return liste.FirstOrDefault();
    }

    /// <summary>
    /// Both keys must match; aaus keys are bytes, so their values run from 0 to 255.
    /// </summary>
    private IList<Filterkriterium> _ErstelleAausFilter(int keyAgru, byte keyAaus)
    {
      return new List<Filterkriterium>
             {
                 new Filterkriterium
                 {
                     Filtertyp = Filtertyp.Normal,
                     Operator = Operator.Gleich,
                     Tabellenfeld = "aaus_key_aaus",
                     Wert = keyAaus
                 },
                 new Filterkriterium
                 {
                     Filtertyp = Filtertyp.Normal,
                     Operator = Operator.Gleich,
                     Tabellenfeld = "aaus_key_agru",
                     Wert = keyAgru
                 }
             };
    }

    private Attr _HoleAttribute(GlobaleDefinitionen.ServerParameter serverparamter, int keyAgru, byte keyAaus)
    {
      var liste = _AttrService.HoleAlleFuerFilter(serverparamter, _ErstelleAttrFilter(keyAgru, keyAaus));
      // First match or null, as for the Ausfuehrung.
      return liste.FirstOrDefault();
    }

    private IList<Filterkriterium> _ErstelleAttrFilter(int keyAgru, byte keyAaus)
    {
      return new List<Filterkriterium>
             {
                 new Filterkriterium
                 {
                     Filtertyp = Filtertyp.Normal,
                     Operator = Operator.Gleich,
                     Tabellenfeld = "attr_key_aaus",
                     Wert = keyAaus
                 },
                 new Filterkriterium
                 {
                     Filtertyp = Filtertyp.Normal,
                     Operator = Operator.Gleich,
                     Tabellenfeld = "attr_key_agru",
                     Wert = keyAgru
                 }
             };
    }

    #endregion
  }
}
