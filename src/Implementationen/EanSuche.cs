/*
 * Resolves an EAN to an article key, variant key and size position. SetzeArtikel loads all Aean
 * rows for the EAN through IAeanService and keeps them in _ArtikelEans across calls. It reloads
 * only when none of the cached rows matches the requested EAN after EntferneFuehrendeNullen. The
 * key properties change only on a successful lookup; when it returns false, they keep the values
 * of the last successful call.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GlobaleDefinitionen;
using ElvoNex;
using GlobaleDefinitionen.Extensions;

namespace Implementationen
{
  public class EanSuche : IEanSuche
  {
    IList<Aean> _ArtikelEans=new List<Aean>();
    private readonly IAeanService _AeanService;
    Aean _AktuelleGroesse;
    bool _GroesseGefunden;
    ServerParameter _AktuelleServerParameter;

    public int KeyAgru { get; private set; }

    public byte KeyAaus { get; private set; }

    public byte PosRef { get; private set; }    

    public EanSuche():this(new AeanImplementation())
    {
    }

    public EanSuche(IAeanService aeanService)
    {
      _AeanService = aeanService;
    }

    public bool SetzeArtikel(ServerParameter parameter, string ean)
    {
      _AktuelleServerParameter = parameter;
      _SetzeGroesseFuer(ean);
      if (!_GroesseGefunden) { return false; }
      KeyAgru = _AktuelleGroesse.aean_key_agru;
      KeyAaus = _AktuelleGroesse.aean_key_aaus;
      PosRef = _AktuelleGroesse.aean_pos_ref;
      
      return true;
    }

    private void _SetzeGroesseFuer(string ean)
    {
      _GroesseGefunden = false;      
      if(_ArtikelNochNichtGeladen(ean))
      {
        _HoleArtikelFuer(ean);
      }
      // The second check catches a load that returned null or no matching row, and the lookup then
      // ends with _GroesseGefunden false.
      if(_ArtikelNochNichtGeladen(ean))
      {
        return;
      }
      _SetzeArtikelgroesse(ean);
      // A row with aean_key_agru of zero or less counts as not found.
      _GroesseGefunden=_AktuelleGroesse!=null && _AktuelleGroesse.aean_key_agru>0;  
    }

    private bool _ArtikelNochNichtGeladen(string ean)
    {
      if (_ArtikelEans == null)
      {
        return true;
      }
      // Matches on aean_ean13, while the row selection later uses aean_ean13_bereinigt.
      return _ArtikelEans.All(aean => aean.aean_ean13.EntferneFuehrendeNullen()!=ean.EntferneFuehrendeNullen());
    }

    private void _SetzeArtikelgroesse(string ean)
    {
      if (_ArtikelEans == null) { return; }
      // Several rows that share the same mandant, keys, position and cleaned EAN count as one
      // size; only distinct combinations trigger the warning and a null result.
      if (_ArtikelEans.Count>1 && _EsWurdenUnterschiedlicheGroessenGefunden())
      { 
        LogSchreiber.SchreibeLogEintrag( LogLevel.WarningLevel,$"Zu der Ean {ean} wurden mehrere Aean gefunden.",_AktuelleServerParameter.UserId,"IPOS");
        _AktuelleGroesse = null;
        return;
      }
      _AktuelleGroesse = _ArtikelEans.FirstOrDefault(aean => aean.aean_ean13_bereinigt == ean.EntferneFuehrendeNullen());
    }

    private bool _EsWurdenUnterschiedlicheGroessenGefunden()
    {
      var groesseAnzahl=_ArtikelEans.Select(x => new {x.aean_mandant, x.aean_key_agru,x.aean_key_aaus,x.aean_pos_ref,x.aean_ean13_bereinigt}).Distinct().Count();
      return groesseAnzahl >1;
    }

    private void _HoleArtikelFuer(string ean)
    {
      _ArtikelEans = _AeanService.HoleAlleFuer(_AktuelleServerParameter, ean);
    }
    
  }
}
