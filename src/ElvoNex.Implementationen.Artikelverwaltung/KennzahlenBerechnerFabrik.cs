/*
 * Maps metric field names to calculator objects on two levels: group calculators (IWerteBerechner)
 * keyed by a source group such as BKOR, BPAR, AAUS, RVWP, Zeitraum or PROMOTION, and per-field
 * calculators held in one table per group interface. Erzeuge<T> takes a field name, uppercases it
 * into _Feldname and picks the table by the requested interface T, and the private helpers read
 * that field instead of taking a parameter. For IWerteBerechner the field name is first mapped to
 * its group, and the new group calculator is then handed the field name. Each lookup builds a
 * fresh instance, and an unknown name or a mismatched T yields null.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GlobaleDefinitionen;

namespace ElvoNex.Implementationen.Artikelverwaltung
{
    public class KennzahlenBerechnerFabrik : IKennzahlenFabrik
    {
        /// <summary>
        /// Group keys; they are only looked up through these constants, so their casing (including
        /// the mixed-case "Zeitraum") never has to match the uppercased input.
        /// </summary>
        private const string _Bkor = "BKOR";
        private const string _Bpar = "BPAR";
        private const string _Aaus = "AAUS";
        private const string _Rvwp = "RVWP";
        private const string _Promotion = "PROMOTION";
        private const string _Zeitraum = "Zeitraum";

        /// <summary>
        /// Field names are compared against the uppercased input, so each value must be all
        /// uppercase to be reachable.
        /// </summary>
        private const string _NaechsterLiefertermin = "NAECHSTERLIEFERTERMIN";
        private const string _VerteilSchluessel = "VERTEILUNG";
        private const string _AbverkaufsQuote = "ABVERKAUFSQUOTE";
        private const string _DeckungBeitrag = "DECKUNGSBEITRAG";
        private const string _LetzterWareneingang = "LETZTERWARENEINGANG";
    
    
        /// <summary>
        /// Period field names, all served by the Zeitraum group.
        /// </summary>
        private const string _12Monate = "12MONATE";
        private const string _8Wochen = "8WOCHEN";
        private const string _7Tage = "7TAGE";

        private const string _Profitability = "PROFITABILITY";
        private const string _Turnoverrate = "TURNOVERRATE";
        private const string _ProfitValue = "PROFITVALUE";
        private const string _Profit = "PROFIT";
        private const string _LetztesVerkaufsdatum = "LETZTESVERKAUFSDATUM";
        private const string _LetztesBestelldatum = "LETZTESBESTELLDATUM";
        private const string _LetztesPromotiondatum = "LETZTESPROMOTIONDATUM";
        private const string _Retourenmenge = "RETOURENMENGE";
        /// <summary>
        /// The field name callers must pass is ONLINERETOURENQUOTE, not the text of the constant's
        /// name.
        /// </summary>
        private const string _Retourenquote = "ONLINERETOURENQUOTE";

        /// <summary>
        /// Group key to group calculator; read only by _ErzeugeWerteBerechner through
        /// _ErzeugeKennzahlenBerechnerFuer.
        /// </summary>
        private Dictionary<string, Func<IWerteBerechner>> _ListeKennzahlenBerechner;
        /// <summary>
        /// One table per per-field interface, keyed by field name; each delegate builds a new
        /// object per call. Adding a field needs an entry in one of these tables, the matching case
        /// in that group's helper switch, and a case in _ErzeugeWerteBerechner.
        /// </summary>
        private Dictionary<string, Func<IArtikelKennzahlenBerechnerBkor>> _ListeBkorBerechner;
        private Dictionary<string, Func<IArtikelKennzahlenBerechnerBpar>> _ListeBparBerechner;
        private Dictionary<string, Func<IArtikelKennzahlenBerechnerAaus>> _ListeAausBerechner;
        private Dictionary<string, Func<IArtikelKennzahlenBerechnerRvwp>> _ListeRvwpBerechner;
        private Dictionary<string, Func<IArtikelKennzahlenBerechnerZeitraum>> _ListeZeitraumBerechner;
        private Dictionary<string, Func<IArtikelKennzahlenBerechnerPromotion>> _ListePromotionBerechner;

        /// <summary>
        /// Uppercased field name of the current Erzeuge call; it is set before any helper runs and
        /// is overwritten by every later call.
        /// </summary>
        private string _Feldname;

        public KennzahlenBerechnerFabrik() 
        {
            // All tables are built once per factory instance and are not changed afterwards.
            _ErstelleListen();
        }

        private void _ErstelleListen()
        {
            _ListeKennzahlenBerechner = new Dictionary<string, Func<IWerteBerechner>>(){
                    {_Bpar,() => {return new WerteBerechnerBpar();}},
                    {_Bkor,() => {return new WerteBerechnerBkor();}},
                    {_Aaus,() => {return new WerteBerechnerAaus();}},
                    {_Rvwp,() => {return new WerteBerechnerRvwp();}},
                    {_Zeitraum,() => {return new WerteBerechnerZeitraum();}},
                    {_Promotion,() => {return new WerteBerechnerPromotion();}}};

            // Most Bkor calculators receive a one-element list holding their own field name; the
            // two date calculators take no argument.
            _ListeBkorBerechner = new Dictionary<string, Func<IArtikelKennzahlenBerechnerBkor>>(){
                {_AbverkaufsQuote,() => {return new ArtikelKennzahlenBerechnerAq(new List<string> {_AbverkaufsQuote});}},
                {_DeckungBeitrag,() => {return new ArtikelKennzahlenBerechnerDb(new List<string> {_DeckungBeitrag});}},
                {_Profitability,()=>{ return new ArtikelKennzahlenBerechnerProfitability(new List<string> {_Profitability});}},
                {_Retourenquote,()=>{ return new ArtikelKennzahlenBerechnerRetourenquote(new List<string> {_Retourenquote});}},
                {_Turnoverrate,()=>{ return new ArtikelKennzahlenBerechnerTurnoverrate(new List<string> {_Turnoverrate});}},
                {_ProfitValue,()=>{ return new ArtikelKennzahlenBerechnerProfitValue(new List<string> {_ProfitValue});}},
                {_Profit,()=>{ return new ArtikelKennzahlenBerechnerProfit(new List<string> {_Profit});}},
                {_LetztesVerkaufsdatum,()=>{ return new ArtikelKennzahlenBerechnerLv();}},
                {_LetztesBestelldatum,()=>{ return new ArtikelKennzahlenBerechnerLd();}}
                };

            _ListeBparBerechner = new Dictionary<string, Func<IArtikelKennzahlenBerechnerBpar>>(){
                {_NaechsterLiefertermin,() => {return new ArtikelKennzahlenBerechnerLt();}},
                {_VerteilSchluessel,() => {return new ArtikelKennzahlenBerechnerVerteilung();}}};

            _ListeAausBerechner = new Dictionary<string, Func<IArtikelKennzahlenBerechnerAaus>>(){
                {_LetzterWareneingang,()=>{ return new ArtikelKennzahlenBerechnerLw();}}};

            _ListeRvwpBerechner = new Dictionary<string, Func<IArtikelKennzahlenBerechnerRvwp>>(){
                {_Retourenmenge,()=>{ return new ArtikelKennzahlenBerechnerRetourenmenge();}}};

            _ListeZeitraumBerechner =  new Dictionary<string, Func<IArtikelKennzahlenBerechnerZeitraum>>(){
                {_12Monate, ()=>{ return new ArtikelKennzahlenBerechner12Monate(new List<string> {_12Monate}); }},
                {_8Wochen, ()=>{ return new ArtikelKennzahlenBerechner8Wochen(new List<string> {_8Wochen}); }},
                {_7Tage, ()=>{ return new ArtikelKennzahlenBerechner7Tage(new List<string> {_7Tage}); }}};

            _ListePromotionBerechner =  new Dictionary<string, Func<IArtikelKennzahlenBerechnerPromotion>>(){
                {_LetztesPromotiondatum, ()=>{ return new ArtikelKennzahlenBerechnerLp(); }}};
        }

        public IList<string> ErmittleKennzahlenListe()
        {
            // Gathers the field names of all six per-field tables in the order Bpar, Bkor, Aaus,
            // Rvwp, Zeitraum, Promotion (2+9+1+1+3+1 = 17 names). Group keys are not included, and
            // a new list is built on each call.
            List<string> feldnamen = _ListeBparBerechner.Keys.ToList();
            feldnamen.AddRange(_ListeBkorBerechner.Keys);
            feldnamen.AddRange(_ListeAausBerechner.Keys);
            feldnamen.AddRange(_ListeRvwpBerechner.Keys);
            feldnamen.AddRange(_ListeZeitraumBerechner.Keys);
            feldnamen.AddRange(_ListePromotionBerechner.Keys);
                      

            return feldnamen;
        }
        
     

        /// <summary>
        /// Without a field name no calculator can be chosen, so this overload always throws.
        /// </summary>
        public T Erzeuge<T>() where T : class
        {
            throw new NotSupportedException();
        }

        public T Erzeuge<T>(object parameter) where T : class
        {
            T berechner = null;

            // A non-string parameter, including null, returns null before any table is touched.
            _Feldname = parameter as string;
            if (_Feldname == null)
                return null;
            // Uppercasing makes the lookup case-insensitive: "Profit" becomes "PROFIT". ToUpper
            // follows the current culture.
            _Feldname = _Feldname.ToUpper();
            // T is a single type, so at most one of these branches runs; if none matches, null is
            // returned. Example: T = IArtikelKennzahlenBerechnerBkor with "profit" reaches
            // _ErzeugeKennzahlenBerechnerBkor and yields an ArtikelKennzahlenBerechnerProfit,
            // while the same name with T = IArtikelKennzahlenBerechnerBpar yields null.
            if (typeof(T) == typeof(IWerteBerechner))
            {
                berechner = _ErzeugeWerteBerechner() as T;
            }
            if (typeof(T) == typeof(IArtikelKennzahlenBerechnerBpar))
            {
               berechner = _ErzeugeKennzahlenBerechnerBpar<T>(berechner);
            }
            if (typeof(T) == typeof(IArtikelKennzahlenBerechnerRvwp))
            {
                berechner = _ErzeugeKennzahlenBerechnerRvwp(berechner);
            }
           
            if (typeof(T) == typeof(IArtikelKennzahlenBerechnerBkor))
            {
                berechner = _ErzeugeKennzahlenBerechnerBkor(berechner);
            }
            if (typeof(T) == typeof(IArtikelKennzahlenBerechnerAaus))
            {
                berechner = _ErzeugeKennzahlenBerechnerAaus(berechner);
            }
            if (typeof(T) == typeof(IArtikelKennzahlenBerechnerZeitraum))
            {
                berechner = _ErzeugeKennzahlenBerechnerZeitraum(berechner);
            }
            if (typeof(T) == typeof(IArtikelKennzahlenBerechnerPromotion))
            {
                berechner = _ErzeugeKennzahlenBerechnerPromotion(berechner);
            }

            return berechner;       
        }


        /// <summary>
        /// Maps the field name to its group key, builds that group's calculator and hands it the
        /// field name. Example: "LETZTESVERKAUFSDATUM" selects _Bkor, so a new WerteBerechnerBkor
        /// is created and passed that name.
        /// </summary>
        private IWerteBerechner _ErzeugeWerteBerechner()
        {
            IWerteBerechner berechner = null;
          
            switch (_Feldname)
            {
                case _NaechsterLiefertermin:
                case _VerteilSchluessel:
                    berechner = _ErzeugeKennzahlenBerechnerFuer<IWerteBerechner>(_Bpar);
                    break;                
                case _Retourenmenge:
                    berechner = _ErzeugeKennzahlenBerechnerFuer<IWerteBerechner>(_Rvwp);
                    break;
                case _LetzterWareneingang:
                    berechner = _ErzeugeKennzahlenBerechnerFuer<IWerteBerechner>(_Aaus);
                    break;
                case _AbverkaufsQuote:
                case _DeckungBeitrag:
                case _Profitability:
                case _Turnoverrate:
                case _ProfitValue:
                case _Profit:
                case _LetztesVerkaufsdatum:
                case _LetztesBestelldatum:
                case _Retourenquote:
                    berechner = _ErzeugeKennzahlenBerechnerFuer<IWerteBerechner>(_Bkor);
                    break;
                case _12Monate:
                case _8Wochen:
                case _7Tage:
                    berechner = _ErzeugeKennzahlenBerechnerFuer<IWerteBerechner>(_Zeitraum);
                    break;
                case _LetztesPromotiondatum:
                    berechner = _ErzeugeKennzahlenBerechnerFuer<IWerteBerechner>(_Promotion);
                    break;

            }

            // A name matching no case leaves berechner null, and the hand-over is skipped.
            if(berechner != null)
              berechner.FuegeKennzahlenBerechnerDenWerteBerechnerHinzu(_Feldname);


            return berechner;
        }



        /// <summary>
        /// Each group helper receives the current result, which is null on entry, and returns it
        /// unchanged unless _Feldname belongs to its table.
        /// </summary>
        private T _ErzeugeKennzahlenBerechnerPromotion<T>(T berechner) where T : class
        {
           
            if (_Feldname == _LetztesPromotiondatum)
            {
                berechner = _ErzeugePromotionBerechnerFuer<T>(_Feldname);           
            }

            return berechner;
        }

        private T _ErzeugeKennzahlenBerechnerZeitraum<T>(T berechner) where T : class
        {

            // This switch repeats the table keys; a key added to the table but not listed here is
            // never reached.
            switch (_Feldname)
            {                
                case _12Monate:
                case _8Wochen:
                case _7Tage:
                    berechner = _ErzeugeZeitraumBerechnerFuer<T>(_Feldname);
                    break;
            }

            return berechner;
        }

        private T _ErzeugeKennzahlenBerechnerAaus<T>(T berechner) where T : class
        {
            if (_Feldname == _LetzterWareneingang)
            {            
                berechner = _ErzeugeAausBerechnerFuer<T>(_LetzterWareneingang);
            }

            return berechner;
        }


        private T _ErzeugeKennzahlenBerechnerBpar<T>(T berechner) where T : class
        {
            switch (_Feldname)
            {
                case _NaechsterLiefertermin:
                case _VerteilSchluessel:                   
                    berechner = _ErzeugeBparBerechnerFuer<T>(_Feldname);
                    break;
            }

            return berechner;
        }

        private T _ErzeugeKennzahlenBerechnerRvwp<T>(T berechner) where T : class
        {
            if (_Feldname == _Retourenmenge)
            {                
                 berechner =_ErzeugeRvwpBerechnerFuer<T>(_Retourenmenge);
            }

            return berechner;
        }

        private T _ErzeugeKennzahlenBerechnerBkor<T>(T berechner) where T : class
        {
            switch (_Feldname)
            {
                case _DeckungBeitrag:
                case _AbverkaufsQuote:
                case _Profitability:
                case _Turnoverrate:
                case _ProfitValue:
                case _Profit:
                case _LetztesVerkaufsdatum:
                case _LetztesBestelldatum:
                case _Retourenquote:                   
                    berechner =_ErzeugeBkorBerechnerFuer<T>(_Feldname);
                    break;
            }

            return berechner;
        }

        /// <summary>
        /// Lookup pattern shared by the helpers below. A missing key gives null, a found key
        /// invokes the delegate for a new instance, and the as-cast gives null if that instance
        /// does not implement T.
        /// </summary>
        private T _ErzeugeKennzahlenBerechnerFuer<T>(string berechner) where T : class
        {
            if (!_ListeKennzahlenBerechner.ContainsKey(berechner))
                return null;
            return _ListeKennzahlenBerechner[berechner].Invoke() as T;
        }

        private T _ErzeugeZeitraumBerechnerFuer<T>(string berechner) where T : class
        {
            if (!_ListeZeitraumBerechner.ContainsKey(berechner))
                return null;
            return _ListeZeitraumBerechner[berechner].Invoke() as T;
        }

        private T _ErzeugeBparBerechnerFuer<T>(string berechner) where T : class
        {
            if (!_ListeBparBerechner.ContainsKey(berechner))
                return null;
            return _ListeBparBerechner[berechner].Invoke() as T;
        }

        private T _ErzeugeRvwpBerechnerFuer<T>(string berechner) where T : class
        {
            if (!_ListeRvwpBerechner.ContainsKey(berechner))
                return null;
            return _ListeRvwpBerechner[berechner].Invoke() as T;
        }

        private T _ErzeugeBkorBerechnerFuer<T>(string berechner) where T : class
        {
            if (!_ListeBkorBerechner.ContainsKey(berechner))
                return null;
            return _ListeBkorBerechner[berechner].Invoke() as T;
        }

        private T _ErzeugeAausBerechnerFuer<T>(string berechner) where T : class
        {
            if (!_ListeAausBerechner.ContainsKey(berechner))
                return null;
            return _ListeAausBerechner[berechner].Invoke() as T;
        }

        private T _ErzeugePromotionBerechnerFuer<T>(string berechner) where T : class
        {
            if (!_ListePromotionBerechner.ContainsKey(berechner))
                return null;
            return _ListePromotionBerechner[berechner].Invoke() as T;
        }



    }
}
