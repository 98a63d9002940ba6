/*
 * Books a quantity correction for one position as a WCF service. Buche normalizes the invoice
 * date, adjusts the incoming quantities with an integer option, and rebuilds the goods-receipt
 * parameters while keeping the caller's distribution flag. The quantity determiner then splits the
 * quantities into goods-receipt and dispo-minus amounts, which become one goods-receipt booking
 * and, optionally, dispo-minus bookings. These bookings are enriched with distribution key, prices
 * and order numbers and handed to the position service in one parameter object. The private steps
 * share state through instance fields, so they must run in the order Buche calls them, and
 * concurrent calls on one instance would overwrite each other's state.
 */
#region

using System;
using System.Collections.Generic;
using System.Linq;
using System.ServiceModel;
using System.ServiceModel.Activation;
using ElvoNex.GlobaleDefinitionen;
using ElvoNex.WinWa.Artikelverwaltung;
using ElvoNex.WinWa.Artikelverwaltung.Helper;
using Implementationen;
using GlobaleDefinitionen;
using GlobaleDefinitionen.Buchungen;

#endregion

namespace ElvoNex.Implementationen.Artikelverwaltung.Auftragsbearbeitung
{
  /// <summary>
  /// Exception details are returned to clients inside faults, and the service may run with ASP.NET
  /// compatibility enabled.
  /// </summary>
  [ServiceBehavior(IncludeExceptionDetailInFaults = true)]
  [AspNetCompatibilityRequirements(RequirementsMode = AspNetCompatibilityRequirementsMode.Allowed)]
  public class AnbMengenKorrekturBucher : IAnbMengenKorrekturBucherService
  {
    private readonly IAnbBuchungsmengenErmittler _AnbBuchungsmengenErmittler;
    private readonly IWareneingangBuchungErsteller _WeBuchungErsteller;
    private readonly IDispoMinusBuchungErsteller _DispoMinusBuchungErsteller;
    private readonly IAnbPositionService _AnbPositionService;
    private readonly IOptiService _OptiService;
    private readonly IAnbPositionsLader _AnbPositionsLader;
    private readonly ElvoNex.WinWa.Artikelverwaltung.IMengenKorrekturDatenVorbereiter _MengenKorrekturDatenVorbereiter;
    private readonly ElvoNex.WinWa.Artikelverwaltung.Helper.IAnbMengenAnpasser _AnbMengenAnpasser;
    /// <summary>
    /// These fields are set during a call to Buche and read by the later private steps instead of
    /// being passed as arguments.
    /// </summary>
    private WareneingangBuchungsParameter _WeBuchungsParameter;
    private AnbPosition _AnbPosition;
    private IList<Buchungsmenge> _BuchungsMengen;
    private IList<BuchungWareneingang> _WeBuchungen;
    private IList<BuchungDispoMinus> _DispoMinusBuchungen;
    private ServerParameter _ServerParameter;

    /// <summary>
    /// Wires the concrete implementations; the second constructor takes substitutes for each
    /// dependency.
    /// </summary>
    public AnbMengenKorrekturBucher() : this(new AnbBuchungsmengenErmittler(), 
      new WareneingangBuchungErsteller(), new DispoMinusBuchungErsteller(), new AnbPositionImplementation(), 
      new OptiImplementation(), new AnbPositionsLader(), new MengenKorrekturDatenVorbereiter(), 
      new AnbMengenAnpasser())
    {
    }

    public AnbMengenKorrekturBucher(IAnbBuchungsmengenErmittler anbBuchungsmengenErmittler,
      IWareneingangBuchungErsteller weBuchungErsteller, IDispoMinusBuchungErsteller dispoMinusBuchungErsteller,
      IAnbPositionService anbPositionService, IOptiService optiService, IAnbPositionsLader anbPositionsLader,
      ElvoNex.WinWa.Artikelverwaltung.IMengenKorrekturDatenVorbereiter mengenKorrekturDatenVorbereiter,
      ElvoNex.WinWa.Artikelverwaltung.Helper.IAnbMengenAnpasser anbMengenAnpasser)
    {
      _AnbBuchungsmengenErmittler = anbBuchungsmengenErmittler;
      _WeBuchungErsteller = weBuchungErsteller;
      _DispoMinusBuchungErsteller = dispoMinusBuchungErsteller;
      _AnbPositionService = anbPositionService;
      _OptiService = optiService;
      _AnbPositionsLader = anbPositionsLader;
      _MengenKorrekturDatenVorbereiter = mengenKorrekturDatenVorbereiter;
      _AnbMengenAnpasser = anbMengenAnpasser;
    }

    /// <summary>
    /// The returned list holds only the passed position, on failure as well as on success; the
    /// position itself is the object modified along the way.
    /// </summary>
    public Ergebnis<List<AnbPosition>> Buche(ServerParameter serverParameter,
      WareneingangBuchungsParameter buchungsParameter, IList<Buchungsmenge> buchungsmengen, AnbPosition anbPosition,
      IList<PreisPosition> preise, DruckVorgabe druckVorgaben, string keyBeig)
    {
      // This must run first, so that the preparer and the bookings never see a null or minimum
      // date.
      _PruefeRechnungsDatum(anbPosition);
      // The integer option value is passed unchanged to the quantity adjuster as its
      // target-quantity mode.
      var sollMengenErmittlung = _OptiService.HoleIntWert(serverParameter, 1317);
      buchungsmengen = _AnbMengenAnpasser.PasseWeAn(buchungsmengen, anbPosition, sollMengenErmittlung);
      buchungsParameter = _HoleWareneingangBuchungsParameter(buchungsParameter, anbPosition, preise, druckVorgaben,
        keyBeig);
      // This must precede _ErmittleMengen and _ErstelleBuchungen, which read only the fields set
      // here.
      _Initialisiere(serverParameter, buchungsParameter, buchungsmengen, anbPosition);
      _ErmittleMengen();
      // Option 59 becomes the flag passed to the goods-receipt booking creator; option 516 is
      // forwarded to the position service's booking.
      var verbuchungBeiVk = _HoleOption(serverParameter, 59);
      var lfdNrZuruecksetzen = _HoleOption(serverParameter, 516);
      _ErstelleBuchungen(verbuchungBeiVk);
      var fehler = _Buche(lfdNrZuruecksetzen);
      // A null error object counts as success.
      if (fehler != null && fehler.HatFehler()) return Ergebnis<List<AnbPosition>>.Fehlschlag(fehler, new List<AnbPosition> {anbPosition});
      return Ergebnis<List<AnbPosition>>.Erfolg(new List<AnbPosition> {anbPosition});
    }

    private WareneingangBuchungsParameter _HoleWareneingangBuchungsParameter(WareneingangBuchungsParameter buchungsParameter, AnbPosition anbPosition, IList<PreisPosition> preise, DruckVorgabe druckVorgaben, string keyBeig)
    {
      // The flag is read before the preparer call and written back afterward, so the returned
      // object carries the caller's value whatever the preparer sets.
      var verteilungDurchfuehren = buchungsParameter.VerteilungDurchfuehren;
      buchungsParameter =
        _MengenKorrekturDatenVorbereiter.ErstelleWareneingangsDatenAusListe(anbPosition, buchungsParameter,
          new Artikelpreise {Preise = new System.Collections.ObjectModel.ObservableCollection<PreisPosition>(preise)}, druckVorgaben,
          keyBeig);
      buchungsParameter.VerteilungDurchfuehren = verteilungDurchfuehren;
      return buchungsParameter;
    }


    private void _PruefeRechnungsDatum(AnbPosition anbPosition)
    {
      // A null or DateTime.MinValue invoice date is replaced by the fixed fallback date; any other
      // value is kept.
      anbPosition.RechnungsDatum = anbPosition.RechnungsDatum.HasValue && anbPosition.RechnungsDatum.Value != DateTime.MinValue
        ? anbPosition.RechnungsDatum.Value
        : new DateTime(1970, 1, 1);
    }

    private bool _HoleOption(ServerParameter serverParameter, int option)
    {
      return _OptiService.HoleBoolWert(serverParameter, option);
    }

    private void _Initialisiere(ServerParameter serverParameter, WareneingangBuchungsParameter buchungsParameter,
      IList<Buchungsmenge> buchungsmengen, AnbPosition anbPosition)
    {
      _ServerParameter = serverParameter;
      _WeBuchungsParameter = buchungsParameter;
      _BuchungsMengen = buchungsmengen;
      _AnbPosition = anbPosition;
      // This is true only when a position exists and is marked as assigned to a customer order.
      _WeBuchungsParameter.MitKundenbestellung =
        _AnbPosition != null && _AnbPosition.KundenbestellungZuGeordnet;
    }

    private void _ErmittleMengen()
    {
      // Fills the determiner's WareneingangsMengen and DispoMinusMengen, which _ErstelleBuchungen
      // reads afterward.
      _AnbBuchungsmengenErmittler.Ermittle(_AnbPosition, _BuchungsMengen, _WeBuchungsParameter);
    }

    
    
    private void _ErstelleBuchungen(bool vkSollAlsVkSollChargeUebernehmen)
    {
      _WeBuchungsParameter.Mengen = _AnbBuchungsmengenErmittler.WareneingangsMengen;
      // The list always holds exactly one goods-receipt booking, built from the determined
      // goods-receipt quantities.
      _WeBuchungen = new List<BuchungWareneingang>
        {
          _WeBuchungErsteller.ErstelleBuchungAus(_ServerParameter,
            _WeBuchungsParameter, vkSollAlsVkSollChargeUebernehmen)
        };
      _TrageErstverteilungInBuchungenEin();
      _TrageDispoPreiseInWeBuchungenEin();
      // Without RestDisposStornieren an empty list is used, so the number loop below and the
      // parameter object never receive null.
      _DispoMinusBuchungen = _WeBuchungsParameter.RestDisposStornieren
        ? _DispoMinusBuchungErsteller.ErstelleDispoMinusBuchungen(_ServerParameter,
          _AnbBuchungsmengenErmittler.DispoMinusMengen,
          _WeBuchungsParameter.Bestellkonditionen,
          _WeBuchungsParameter.DruckVorgabe, 0, 0)
        : new List<BuchungDispoMinus>();
      _TrageBestellNrUndLfdNrEinIn(_DispoMinusBuchungen);
    }

    private void _TrageErstverteilungInBuchungenEin()
    {
      foreach (var we in _WeBuchungen)
      {
        // The positions are copied with ToList so that ForEach can be used on them.
        we.Positionen.ToList().ForEach(_TrageErstverteillungInPositionEin);
      }
    }

    private void _TrageErstverteillungInPositionEin(BuchungWareneingangPosition buchungWareneingangPosition)
    {
      // A positive parameter key wins; otherwise the position's key is used, e.g. parameter 0 and
      // position 7 give 7.
      buchungWareneingangPosition.KeyVert = _WeBuchungsParameter.KeyVert > 0
        ? _WeBuchungsParameter.KeyVert
        : _AnbPosition.KeyVert;
    }

    private void _TrageDispoPreiseInWeBuchungenEin()
    {
      foreach (var we in _WeBuchungen)
      {
        _TrageDispoPreiseInWeEin(we);
      }
    }

    private void _TrageDispoPreiseInWeEin(BuchungWareneingang we)
    {
      foreach (var pos in we.Positionen)
      {
        _TrageDispoPreiseInWePosEin(pos);
      }
    }

    private void _TrageDispoPreiseInWePosEin(BuchungWareneingangPosition pos)
    {
      // When no size matches, the position keeps the prices set by the booking creator.
      var dispoFuer = _ErmittleDispoFuer(pos);
      if (dispoFuer == null)
      {
        return;
      }
      pos.EkNetto = dispoFuer.EkNetto;
      pos.EkBrutto = dispoFuer.EkBrutto;
      pos.EkKosten = dispoFuer.EkKosten;
    }

    private AnbPositionGroesse _ErmittleDispoFuer(BuchungWareneingangPosition pos)
    {
      // The size list is rebuilt for every booking position.
      var groessenliste = _ErmittleGroessenliste();
      if (!groessenliste.Any())
      {
        return null;
      }
      // The nearest size at or below the position's PosRef wins. With sizes 1, 3 and 5, PosRef 4
      // picks 3. For PosRef 0 nothing lies at or below, so the size with the smallest PosRef above
      // it is taken from the position's complete size list, here 1.
      var gr = groessenliste.Where(x => x.PosRef <= pos.PosRef).OrderByDescending(x => x.PosRef).FirstOrDefault() ??
                _AnbPosition.Groessen.Where(x => x.PosRef > pos.PosRef).OrderBy(x => x.PosRef).FirstOrDefault();
      return gr;
    }

    private IList<AnbPositionGroesse> _ErmittleGroessenliste()
    {
      // Without a positive order number, only sizes with a positive KeyWpag or KeyDadk count;
      // otherwise the position's own size list is returned.
      if (_AnbPosition.BestellNr <= 0)
      {
        return
          _AnbPosition.Groessen.Where(x => x.KeyWpag > 0 || x.KeyDadk > 0).ToList();
      }
      return _AnbPosition.Groessen;
    }

    private void _TrageBestellNrUndLfdNrEinIn(IEnumerable<BuchungDispoMinus> buchungen)
    {
      // Each position of every dispo-minus booking gets the order and sequence number from the
      // parameters; an empty list changes nothing.
      foreach (var pos in buchungen.SelectMany(buchung => buchung.Positionen))
      {
        pos.Bestellnummer = _WeBuchungsParameter.BestNr;
        pos.LaufendeNummer = _WeBuchungsParameter.LfdNr;
      }
    }

    private FehlerObjekt _Buche(bool lfdNrBeiArtikelnrAenderungZuruecksetzen)
    {
      return _AnbPositionService.Buche(_ServerParameter, _ErstelleKorrekturParameter(),
        lfdNrBeiArtikelnrAenderungZuruecksetzen);
    }

    private AnbBuchungsParameter _ErstelleKorrekturParameter()
    {
      // KeyVert is passed as given in the parameters, even when 0, while the booking positions
      // already hold the fallback key.
      return new AnbBuchungsParameter
      {
        VerteilungDurchfuehren = _WeBuchungsParameter.VerteilungDurchfuehren,
        WeBuchungen = _WeBuchungen,
        DispoMinusBuchungen = _DispoMinusBuchungen,
        SaisonFortSchreiben = _WeBuchungsParameter.AufAktuelleSaisonAendern,
        KeyVert = _WeBuchungsParameter.KeyVert
      };
    }
    /// <summary>
    /// Loads a single position through the loader. On a loader error it returns failure with the
    /// one-element input list; otherwise it returns the loader's four result lists concatenated in
    /// a fixed order.
    /// </summary>
    private Ergebnis<List<AnbPosition>> _LadePositionen(AnbPosition position)
    {
      var anbPositionsListe = new List<AnbPosition> { position };
      _AnbPositionsLader.LadeFuer(_ServerParameter, anbPositionsListe);
      if (_AnbPositionsLader.Fehler.HatFehler())
      {
        return Ergebnis<List<AnbPosition>>.Fehlschlag(_AnbPositionsLader.Fehler, anbPositionsListe);
      }
      var positionen = new List<AnbPosition>();
      positionen.AddRange(_AnbPositionsLader.ListeDerPositionenMitAuftrag);
      positionen.AddRange(_AnbPositionsLader.ListeDerPositionenOhneAuftrag);
      positionen.AddRange(_AnbPositionsLader.ListeDerPositionenFuerDesAdv);
      positionen.AddRange(_AnbPositionsLader.ListeDerPositionenFuerNeuenArtikel);
      return Ergebnis<List<AnbPosition>>.Erfolg(positionen);
    }
  }
}
