/*
 * Turns a list of Auswahl entries into invoices, or takes them back, and then closes the related
 * Awal records. Before either operation, each Auswahl with a non-zero Anzahlung gets extra
 * positions. These are built from the open Awal records that match its branch, till, till start
 * and receipt number. After a run without errors, the Awal records matching the same receipt are
 * closed and saved. Closing uses a wider filter that ignores awal_key_agru, and each closed record
 * gets the Auswahl's BelegNummer. A failed save is only logged and does not change the returned
 * result.
 */
using System.Collections.Generic;
using System.Linq;
using ElvoNex;
using ElvoNex.Extensions;
using ElvoNex.Implementationen.Buchungen;
using GlobaleDefinitionen;
using GlobaleDefinitionen.Extensions;
using GlobaleDefinitionen.Fabriken;
using GlobaleDefinitionen.Interfaces.Buchungen;


namespace Implementationen
{
  public class AuswahlVerarbeiter : IAuswahlVerarbeiter
  {
    /// <summary>
    /// Turns the Auswahl list, already extended by the deposit positions, into invoices; the Fehler
    /// of its result decides whether the Awal records are closed afterwards.
    /// </summary>
    private readonly IAuswahlInRechnungAufloeser _AuswahlInRechnungAufloeser;
    /// <summary>
    /// Used both to read Awal records by filter criteria and to save each record after it has been
    /// closed.
    /// </summary>
    private readonly IAwalService _AwalService;
    private readonly IAuswahlBuchungsErsteller _AuswahlBuchungsErsteller;
    private readonly IAuswahlRuecknahmeService _AuswahlRuecknahmeService;

    /// <summary>
    /// Wires default implementations; only the resolver comes from KundenbestellungFabrik, the
    /// other three are created directly.
    /// </summary>
    public AuswahlVerarbeiter() : 
      this(
      KundenbestellungFabrik.Invoke().Erzeuge<IAuswahlInRechnungAufloeser>(),new AwalImplementation(),new AuswahlBuchungsErsteller(),new AuswahlRuecknahmeImplementation()
      )
    {
    }

    public AuswahlVerarbeiter(IAuswahlInRechnungAufloeser auswahlInRechnungAufloeser, IAwalService awalService,IAuswahlBuchungsErsteller auswahlBuchungsErsteller,IAuswahlRuecknahmeService auswahlRuecknahmeService)
    {
      _AuswahlInRechnungAufloeser = auswahlInRechnungAufloeser;
      _AwalService = awalService;
      _AuswahlBuchungsErsteller = auswahlBuchungsErsteller;
      _AuswahlRuecknahmeService = auswahlRuecknahmeService;
    }

    /// <summary>
    /// Order matters: positions are added first so the resolver sees them, and Awal records are
    /// closed only after a result without errors; the resolver's result is returned as it is.
    /// </summary>
    public ErgebnisListe ErstelleRechnungenFuer(ServerParameter parameter, IList<Auswahl> auswahlen, int keyFili, bool auswahlenZusammenfassen)
    {
      _ErweitereAuswahlenUmAnzahlungen(parameter, auswahlen);

      var ergebnis =
        _AuswahlInRechnungAufloeser.Erstelle(parameter, auswahlen, keyFili, auswahlenZusammenfassen);

      // On any error the Awal records stay open.
      if (!ergebnis.Fehler.HatFehler())
      {
        _SetzeZahlungenUndFurniturenAufErledigt(parameter, auswahlen);
      }

      return ergebnis;
    }

    /// <summary>
    /// Builds return bookings for the Auswahl entries, including their added deposit positions, and
    /// books them; the returned FehlerObjekt holds only the booking errors, because closing
    /// failures are logged, not collected.
    /// </summary>
    public FehlerObjekt NehmeAuswahlenZurueck(ServerParameter parameter, IList<Auswahl> auswahlen)
    {
      var fehler = new FehlerObjekt();
      _ErweitereAuswahlenUmAnzahlungen(parameter, auswahlen);

      var rueckNahmeBuchungen =
        _AuswahlBuchungsErsteller.ErzeugeBuchungenFuer(parameter, auswahlen, 0);

      fehler.AddRange(_AuswahlRuecknahmeService.Buche(rueckNahmeBuchungen));

      // With errors, the Awal records are left open and the errors are logged under the source
      // "AuswahlVerarbeiter".
      if (fehler.HatFehler())
      {
        LogSchreiber.SchreibeLogEintrag(LogLevel.Error, fehler.ToString(), parameter.UserId, "AuswahlVerarbeiter");
      }
      else
      {
        _SetzeZahlungenUndFurniturenAufErledigt(parameter, auswahlen);
      }

      return fehler;
    }



    /// <summary>
    /// Only entries whose Anzahlung differs from zero are extended, negative values included; an
    /// entry with Anzahlung 0 keeps its positions unchanged.
    /// </summary>
    private void _ErweitereAuswahlenUmAnzahlungen(ServerParameter parameter, IEnumerable<Auswahl> auswahlen)
    {
      var anzahlungsAuswahlen = auswahlen.Where(x => x.Anzahlung != 0);

      foreach (var anzahlungsAuswahl in anzahlungsAuswahlen)
      {
        _ZahlungenHolenUndZuPositionenHinzufügen(parameter, anzahlungsAuswahl);
      }
    }

    /// <summary>
    /// Each Awal record found becomes one new position appended to this Auswahl's Positionen.
    /// </summary>
    private void _ZahlungenHolenUndZuPositionenHinzufügen(ServerParameter parameter, Auswahl auswahl)
    {
      var awals = _AwalService.HoleAlleFuerFilter(parameter, _ErstelleFilterFuerAwalZahlungen(auswahl));
      foreach (var awal in awals)
      {
        auswahl.Positionen.Add(_ErstelleAuswahlPosition(awal));
      }
    }

    /// <summary>
    /// Runs one query per Auswahl, and entries without matching records are skipped.
    /// </summary>
    private void _SetzeZahlungenUndFurniturenAufErledigt(ServerParameter parameter, IEnumerable<Auswahl> auswahlen)
    {
      foreach (var auswahl in auswahlen)
      {
        var alleAwals = _AwalService.HoleAlleFuerFilter(parameter, _ErstelleFilterFuerAwalZahlungenUndFurnituren(auswahl));
        
        if (alleAwals.HatElemente())
        {
          _SetzeAufErledigt(parameter, alleAwals, auswahl);          
        }
      }
    }

    /// <summary>
    /// Copies the Auswahl's BelegNummer into each record, sets its open flag to false and its open
    /// quantity to 0, and saves it. A failed save is logged with the source "IPOS" and the loop
    /// goes on with the next record.
    /// </summary>
    private void _SetzeAufErledigt(ServerParameter parameter, IEnumerable<Awal> awalListe, Auswahl auswahl)
    {
      foreach (var awal in awalListe)
      {
        awal.awal_belegnummer = auswahl.BelegNummer;
        awal.awal_offen = false;
        awal.awal_menge_offen = 0;
        awal.Status = ElementStatus.Geaendert;
        var fehler = _AwalService.Speichere(parameter, awal);
        
        if (fehler.HatFehler())
        {
          LogSchreiber.SchreibeLogEintrag(
            LogLevel.Error, 
            "AuswahlVerarbeiter-SetzeZahlungenAufErledigt: " + fehler, 
            parameter.UserId,
            "IPOS");
        }
      }
    }
    
    /// <summary>
    /// Nullable source fields get defaults: a null awal_offen becomes false, and a null
    /// awal_pos_ref or awal_key_aaus becomes 0; every position built here is marked Ausgewaehlt.
    /// </summary>
    private AuswahlPosition _ErstelleAuswahlPosition(Awal awal)
    {
      return new AuswahlPosition()
      {
        BonPosition = awal.awal_bonpos,
        AusgeliehenAm = awal.awal_ausgabe_datum,
        Rueckgabedatum = awal.awal_rueckgabe_datum,
        VkWert = awal.awal_vk_akt,
        VkSoll = awal.awal_vk_soll,
        Menge = (int)awal.awal_menge,
        AuswahlStatus = awal.awal_offen ?? false,
        OffeneMenge = (int)awal.awal_menge_offen,
        PosRef = awal.awal_pos_ref ?? 0,
        KeyAaus = awal.awal_key_aaus ?? 0,
        KeyAgru = awal.awal_key_agru,
        Ausgewaehlt = true
      };
    }

    /// <summary>
    /// Same as the deposit filter but without the awal_key_agru criterion, so it also matches open
    /// records of the receipt whose awal_key_agru is not 0.
    /// </summary>
    private IList<Filterkriterium> _ErstelleFilterFuerAwalZahlungenUndFurnituren(Auswahl auswahl)
    {
      return new List<Filterkriterium>()
      {
        _ErstelleFilterkriterium("awal_key_fili", auswahl.KeyFili),
        _ErstelleFilterkriterium("awal_kasse", auswahl.Kasse),
        _ErstelleFilterkriterium("awal_key_kast", auswahl.Kassenstart),
        _ErstelleFilterkriterium("awal_bonnr", auswahl.Bon),
        _ErstelleFilterkriterium("awal_key_aaus", 0),
        _ErstelleFilterkriterium("awal_pos_ref", 255),
        _ErstelleFilterkriterium("awal_Offen", 1)
      };
    }

    /// <summary>
    /// All criteria must hold, so only open records of this receipt with awal_key_agru 0,
    /// awal_key_aaus 0 and awal_pos_ref 255 are returned.
    /// </summary>
    private IList<Filterkriterium> _ErstelleFilterFuerAwalZahlungen(Auswahl auswahl)
    {
      return new List<Filterkriterium>()
      {
        _ErstelleFilterkriterium("awal_key_fili", auswahl.KeyFili),
        _ErstelleFilterkriterium("awal_kasse", auswahl.Kasse),
        _ErstelleFilterkriterium("awal_key_kast", auswahl.Kassenstart),
        _ErstelleFilterkriterium("awal_bonnr", auswahl.Bon),
        _ErstelleFilterkriterium("awal_key_agru", 0),
        _ErstelleFilterkriterium("awal_key_aaus", 0),
        _ErstelleFilterkriterium("awal_pos_ref", 255),
        _ErstelleFilterkriterium("awal_Offen", 1)
      };
    }
    
    /// <summary>
    /// Each criterion is an equality test joined with Und, so a filter list matches only rows that
    /// satisfy all of its entries.
    /// </summary>
    private static Filterkriterium _ErstelleFilterkriterium(string feld, object wert)
    {
      return new Filterkriterium()
      { 
        Wert = wert, 
        Tabellenfeld = feld,
        Filtertyp = Filtertyp.Und,
        Operator = Operator.Gleich
      };
    }
  }
}
