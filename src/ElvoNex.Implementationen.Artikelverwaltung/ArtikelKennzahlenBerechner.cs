/*
 * Fills an article's Kennzahlen with VK and WE values per period. One calculator covers the twelve
 * calendar months ending in the current month, and the other covers the seven days ending today.
 * Each SetzeWerteIn call computes the range from DatumsBereitsteller.Jetzt() and builds one
 * zero-filled slot per period. It then fetches rows from IKennzahlenWerteZeitraumService, copies
 * each row's values into its matching slot and assigns the fresh collection to the article. The
 * slots and the range live in fields and are rebuilt on every call, so one instance should not
 * serve concurrent calls.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using GlobaleDefinitionen;
using Implementationen;

namespace ElvoNex.Implementationen.Artikelverwaltung
{
  public class ArtikelKennzahlenBerechner : IArtikelKennzahlenBerechner
  {
    /// <summary>
    /// Field names this calculator can compute. Only the derived constructors set it, so
    /// ExistiertBerechnungFuer needs one of them to have run with a non-null list.
    /// </summary>
    protected IList<string> _Feldnamen;

    public IList<short> BenoetigteOptionen { get; set; }

    public virtual bool ExistiertBerechnungFuer(string feldname)
    {
     // Exact, case-sensitive string match against the configured names; an empty list gives false.
     return _Feldnamen.Any(x=>x==feldname);
    }
  }

  public class ArtikelKennzahlenBerechner12Monate : ArtikelKennzahlenBerechner,IArtikelKennzahlenBerechnerZeitraum
  {
    private readonly IKennzahlenWerteZeitraumService _KennzahlenWerteZeitraumService;
    /// <summary>
    /// Twelve slots, oldest month first, replaced by a new collection on every call so the article
    /// never shares slots with a later call.
    /// </summary>
    protected ObservableCollection<KennzahlenWerteZeitraum> _Kennzahlenliste;
    protected DateTime _Von;
    protected DateTime _Bis;

    public ArtikelKennzahlenBerechner12Monate(IList<string> feldnamen):this(feldnamen,new KennzahlenWerteZeitraumImplementation())
    {
    }
    
    public  ArtikelKennzahlenBerechner12Monate(IList<string> feldnamen, IKennzahlenWerteZeitraumService kennzahlenWerteZeitraumService) 
    {
      _Feldnamen = feldnamen;
      _KennzahlenWerteZeitraumService = kennzahlenWerteZeitraumService;
    }

    public void SetzeWerteIn(ServerParameter serverParameter, Artikeldaten artikel)
    {
      _PruefParameter(serverParameter,artikel);
      // Must run before the fetch, because it sets _Von and _Bis, which form the query range.
      _Initialisiere();
      var dbliste=_KennzahlenWerteZeitraumService.HoleKennzahlenFuerMonate(serverParameter,artikel.Grunddaten.agru_key_agru, _Von, _Bis);

      // With a null or empty result the article still gets twelve zero-valued slots.
      if (dbliste != null && dbliste.Count > 0)
      {
        _FuegeErmittelteWerteEin(dbliste);
      }
      artikel.Kennzahlen.Kennzahlen12Monate = _Kennzahlenliste;
    }

    private void _FuegeErmittelteWerteEin(IEnumerable<KennzahlenWerteZeitraum> dbliste)
    {
      foreach (var kennzahlenWerteZeitraum in dbliste)
      {
        _ErmittelKennzahlFuerMonatUndTrageMengeEin(kennzahlenWerteZeitraum);
      }
    }

    private void _ErmittelKennzahlFuerMonatUndTrageMengeEin(KennzahlenWerteZeitraum kennzahlenWerteZeitraum)
    {
      // Matching on Monat alone is unique because the twelve slots cover twelve consecutive
      // months, each month number once; a row whose month has no slot makes First throw.
      var eintragFuerMonat=_Kennzahlenliste.First(x=>x.Monat== kennzahlenWerteZeitraum.Monat);
      eintragFuerMonat.Vk= kennzahlenWerteZeitraum.Vk;
      eintragFuerMonat.We = kennzahlenWerteZeitraum.We;
    }

    private void _PruefParameter(ServerParameter serverParameter, Artikeldaten artikel)
    {
      if (serverParameter == null) { throw new ArgumentNullException("serverParameter"); }
      if (artikel == null) { throw new ArgumentNullException("artikel"); }
      // Both Kennzahlen and Grunddaten are dereferenced later, so a missing part is reported under
      // the artikel parameter name.
      if (artikel.Kennzahlen == null || artikel.Grunddaten==null) { throw new ArgumentNullException("artikel"); }
    }

    private void _Initialisiere()
    {
      _Kennzahlenliste=new ObservableCollection<KennzahlenWerteZeitraum>();
      _ErmittelZeitRaum();
      var datum=_Von;
      // Twelve iterations starting at _Von; for example, if today is in March, the slots run from
      // April of last year through March of this year.
      for (int i = 0; i <= 11; i++)
      {
        _Kennzahlenliste.Add(new KennzahlenWerteZeitraum()
        {
          Jahr = datum.Year,
          Monat = datum.Month,
          Vk = 0,
          We =0
        });
        datum=datum.AddMonths(1);
      }
    }

    private void _ErmittelZeitRaum()
    {
      var heute= DatumsBereitsteller.Jetzt().Date;
      // The upper bound is the start of tomorrow, so the range spans all of today.
      _Bis = heute.AddDays(1).Date;
      // Day 1 of the month eleven months back; today's day of month is dropped.
      _Von=new DateTime(heute.AddMonths(-11).Year,heute.AddMonths(-11).Month,1);
    }
  }

  public class ArtikelKennzahlenBerechner7Tage : ArtikelKennzahlenBerechner,IArtikelKennzahlenBerechnerZeitraum
  {
    private readonly IKennzahlenWerteZeitraumService _KennzahlenWerteZeitraumService;
    private DateTime _BisDatum;
    private DateTime _VonDatum;
    private ObservableCollection<KennzahlenWerteZeitraum> _Kennzahlen;

    public ArtikelKennzahlenBerechner7Tage(IList<string> feldnamen):this(feldnamen,new KennzahlenWerteZeitraumImplementation())
    {
    }

    public ArtikelKennzahlenBerechner7Tage(IList<string> feldnamen,IKennzahlenWerteZeitraumService kennzahlenWerteZeitraumService)
    {
      _Feldnamen = feldnamen;
      _KennzahlenWerteZeitraumService = kennzahlenWerteZeitraumService;
    }

    public void SetzeWerteIn(ServerParameter parameter, Artikeldaten artikel)
    {
      _ErmittleZeitraum();
      _InitialisiereKennzahlen();
      _AktualisiereKennzahlen(parameter, artikel);
      _TrageKennzahlenInDenArtikelEin(artikel);
    }

    private void _ErmittleZeitraum()
    {
      var heute=DatumsBereitsteller.Jetzt().Date;
      _BisDatum=heute.AddDays(1).Date;
      // Six days back plus today give seven days, with _BisDatum at the start of tomorrow.
      _VonDatum=heute.AddDays(-6).Date;
    }

    private void _InitialisiereKennzahlen()
    {
      _Kennzahlen = new ObservableCollection<KennzahlenWerteZeitraum>();
      for (int i = 0; i <= 6; i++)
      {
        _ErstelleKennzahlenWerteFuer(i);
      }
    }

    private void _ErstelleKennzahlenWerteFuer(int tag)
    {
      // A tag of 0 is the oldest day and a tag of 6 is today.
      var datum = _VonDatum.AddDays(tag);
      _Kennzahlen.Add(new KennzahlenWerteZeitraum
      {
        We = 0,
        Vk = 0,
        Jahr = datum.Year,
        Monat = datum.Month,
        Tag = datum.Day
      });
    }

    private void _TrageKennzahlenInDenArtikelEin(Artikeldaten artikel)
    {
      artikel.Kennzahlen.Kennzahlen7Tage = _Kennzahlen;
    }

    private void _AktualisiereKennzahlen(ServerParameter parameter, Artikeldaten artikel)
    {
      var liste = _KennzahlenWerteZeitraumService.HoleKennzahlenFuerTageOderWochen(parameter, artikel.Grunddaten.agru_key_agru,_VonDatum, _BisDatum);
      _AktualisiereKennzahlen(liste);
    }

    private void _AktualisiereKennzahlen(IEnumerable<KennzahlenWerteZeitraum> liste)
    {
      foreach (var kennzahl in liste)
      {
        _UebernehmeWerteAus(kennzahl);
      }
    }

    private void _UebernehmeWerteAus(KennzahlenWerteZeitraum kennzahl)
    {
      // Rows are matched on the full date; rows outside the seven slots are skipped instead of
      // raising an error.
      var gewuenschterEintrag=_Kennzahlen.FirstOrDefault(i => i.Jahr == kennzahl.Jahr && i.Monat == kennzahl.Monat && i.Tag == kennzahl.Tag);
      if (gewuenschterEintrag == null)
      {
        return;
      }
      gewuenschterEintrag.Vk = kennzahl.Vk;
      gewuenschterEintrag.We = kennzahl.We;
    }
  }
}
