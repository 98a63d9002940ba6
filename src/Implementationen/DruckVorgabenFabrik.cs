/*
 * Builds the print settings for five booking processes from stored option records. Erstelle stores
 * the server parameter and reads the options numbered 2201 to 2228 that belong to user '0' or to
 * the current editor, then sorts them. It then sets the Karteikarte, Lieferschein and Etikett
 * flags of each process from three option numbers. All state is rebuilt on each Erstelle call, so
 * concurrent calls on one instance would share these fields.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GlobaleDefinitionen;
using GlobaleDefinitionen.Extensions;

namespace Implementationen
{
  public class DruckVorgabenFabrik : IDruckVorgabenFabrik
  {
    #region Konstanten

    /// <summary>
    /// Inclusive bounds of the option numbers read, applied with GroesserGleich and KleinerGleich.
    /// </summary>
    private const short _OptionFuerDruckVorgabeVon = 2201;
    private const short _OptionFuerDruckVorgabeBis = 2228;

    #endregion

    #region Felder

    /// <summary>
    /// Static: every constructor call replaces it, so all instances use the service given to the
    /// most recently constructed one.
    /// </summary>
    private static IOptiService _OptiImplementation;
    /// <summary>
    /// Rebuilt on each Erstelle call, and the returned dictionary is this field, so a later call
    /// hands out a new dictionary rather than changing an earlier result.
    /// </summary>
    private Dictionary<BuchungsVorgaenge, DruckVorgabe> _DruckVorgaben;
    private IList<Opti> _OptionsListe;
    private ServerParameter _ServerParameter;

    #endregion

    #region Konstruktoren

    public DruckVorgabenFabrik()
        : this(new OptiImplementation()) { }

    public DruckVorgabenFabrik(IOptiService optiImplementation)
    {
      _OptiImplementation = optiImplementation;
    }

    #endregion
    #region öffentliche Methoden

    public Dictionary<BuchungsVorgaenge, DruckVorgabe> Erstelle(ServerParameter parameter)
    {
      // The parameter must be stored first, because the option filter reads its Editor.
      _UebernehmeParameter(parameter);
      _ErstelleDruckVorgaben();
      return _DruckVorgaben;
    }

    #endregion

    #region private Methoden

    private void _ErstelleDruckVorgaben()
    {
      _Initialisiere();
      // Options must be loaded before the settings are built, since every flag is looked up in
      // that list.
      _ErmittleOptionen();
      _ErstelleVorgaben();
    }

    private void _UebernehmeParameter(ServerParameter serverParameter)
    {
      if (serverParameter == null) {
        throw new ArgumentNullException("serverParameter");
      }

      _ServerParameter = serverParameter;
    }

    private void _Initialisiere()
    {
      _DruckVorgaben = new Dictionary<BuchungsVorgaenge, DruckVorgabe>();
    }

    private void _ErmittleOptionen()
    {
      var liste = _OptiImplementation.HoleAlleFuerFilter(_ServerParameter, _ErstelleOptiFilter());
      _SortiereListeNachAenderungsdatum(liste);
    }

    private void _SortiereListeNachAenderungsdatum(IEnumerable<Opti> liste)
    {
      // Groups records by user id and option number and puts the most recently edited record first
      // in each group; for example, two records for option 2201 of the same user come out newest
      // first.
      _OptionsListe = liste.OrderBy(op => op.opti_userid)
                           .ThenBy(op => op.opti_option)
                           .ThenByDescending(op => op.opti_editdat)
                           .ToList();
    }

    private IList<Filterkriterium> _ErstelleOptiFilter()
    {
      return new List<Filterkriterium> {
                                         _ErstelleFilterkriterium(Filtertyp.Normal,
                                                                  Operator.GroesserGleich,
                                                                  "opti_option",
                                                                  _OptionFuerDruckVorgabeVon),
                                         _ErstelleFilterkriterium(Filtertyp.Normal,
                                                                  Operator.KleinerGleich,
                                                                  "opti_option",
                                                                  _OptionFuerDruckVorgabeBis),
                                         _ErstelleFilterkriterium(Filtertyp.Normal,
                                                                  Operator.SelectIn,
                                                                  "opti_userid",
                                                                  "'0','" + _ServerParameter.Editor.ToString(System.Globalization.CultureInfo.InvariantCulture) + "'")
                                       };
    }

    private Filterkriterium _ErstelleFilterkriterium(Filtertyp typ,
                                                     string filteroperator,
                                                     string tabellenfeld,
                                                     object wert)
    {
      return new Filterkriterium {
                                  Filtertyp = typ,
                                  Operator = filteroperator,
                                  Tabellenfeld = tabellenfeld,
                                  Wert = wert
                                };
    }

    /// <summary>
    /// Each process gets its entry through the indexer, so all five keys are present afterwards.
    /// </summary>
    private void _ErstelleVorgaben()
    {
      _ErstelleDruckVorgabe(BuchungsVorgaenge.AbstimmungAbschliessen,
                            DruckVorgabenOptionen.DruckeKarteikarteBeimAbgleichabschluss,
                            DruckVorgabenOptionen.DruckeLieferscheinBeimAbgleichabschluss,
                            DruckVorgabenOptionen.DruckeEtikettBeimAbgleichabschluss);

      _ErstelleDruckVorgabe(BuchungsVorgaenge.WareneingangBuchen,
                            DruckVorgabenOptionen.DruckeKarteikarteBeimWareneingang,
                            DruckVorgabenOptionen.DruckeLieferscheinBeimWareneingang,
                            DruckVorgabenOptionen.DruckeEtikettBeimWareneingang);

      _ErstelleDruckVorgabe(BuchungsVorgaenge.AbstimmungBuchen,
                            DruckVorgabenOptionen.DruckeKarteikarteBeimAbgleich,
                            DruckVorgabenOptionen.DruckeLieferscheinBeimAbgleich,
                            DruckVorgabenOptionen.DruckeEtikettBeimAbgleich);

      _ErstelleDruckVorgabe(BuchungsVorgaenge.Bestandsaenderung,
                            DruckVorgabenOptionen.DruckeKarteikarteBeiBestandsaenderung,
                            DruckVorgabenOptionen.DruckeLieferscheinBeiBestandsaenderung,
                            DruckVorgabenOptionen.DruckeEtikettBeiBestandsaenderung);

      _ErstelleDruckVorgabe(BuchungsVorgaenge.WarenabgabeBuchen,
                            DruckVorgabenOptionen.DruckeKarteikarteBeiLieferungenVerbraucheBerichtigungen,
                            DruckVorgabenOptionen.DruckeLieferscheinBeiLieferungenVerbraucheBerichtigungen,
                            DruckVorgabenOptionen.DruckeEtikettBeiLieferungenVerbraucheBerichtigungen);
    }

    private void _ErstelleDruckVorgabe(BuchungsVorgaenge buchungsvorgang,
                                       DruckVorgabenOptionen kartei,
                                       DruckVorgabenOptionen lieferschein,
                                       DruckVorgabenOptionen etikett)
    {
      // With no option records at all, every flag is false but the setting stays enabled.
      if (!_SindOptionenFuerDieVorgabenGueltig()) {
        _DruckVorgaben[buchungsvorgang] = new DruckVorgabe {
                                                             Karteikarte = false,
                                                             Lieferschein = false,
                                                             Etikett = false,
                                                             Enabled = true
                                                           };
        return;
      }

      // Each of the three flags is resolved on its own from its option number.
      _DruckVorgaben[buchungsvorgang] = new DruckVorgabe {
                                                           Karteikarte = _ErmittleOptionFuer((short) kartei),
                                                           Lieferschein = _ErmittleOptionFuer((short) lieferschein),
                                                           Etikett = _ErmittleOptionFuer((short) etikett),
                                                           Enabled = true
                                                         };
    }

    private bool _ErmittleOptionFuer(short optionsNr)
    {
      Opti op = OptiExtensions.ErmittleOptionFuer(_OptionsListe, optionsNr, _ServerParameter.Editor);
      // True only when a record was found and its value is exactly "1"; any other value, such as
      // "0", gives false.
      return op != null && op.opti_wert == "1";
    }

    private bool _SindOptionenFuerDieVorgabenGueltig()
    {
      // An empty list, not only null, counts as invalid.
      return _OptionsListe != null && _OptionsListe.Any();
    }

    #endregion
  }
}
