/*
 * A WCF service that finds list articles and returns them with their image data. SucheArtikelFuer
 * checks and stores its parameters in fields, builds three criteria (mandant, supplier, and model
 * or order number), asks the mapper for matching articles and then fills each article's Bild
 * through the file loader. The other three operations take a list of article keys, get the
 * articles from the mapper and, except LadeHerstellerdatenFuer, add images; they catch exceptions,
 * log them and return an empty list. Every step passes data through instance fields, so each
 * operation sets the fields it reads before calling its helpers.
 */
using System;
using System.Collections.Generic;
using System.ServiceModel;
using System.ServiceModel.Activation;
using ElvoNex.Datenzugriff;
using Implementationen;
using GlobaleDefinitionen;

namespace ElvoNex.Implementationen.Artikelverwaltung
{
    /// <summary>
    /// Exception details are sent to clients in faults; hosting in ASP.NET compatibility mode is
    /// permitted but not required.
    /// </summary>
    [ServiceBehavior(IncludeExceptionDetailInFaults = true)]
    [AspNetCompatibilityRequirements(RequirementsMode = AspNetCompatibilityRequirementsMode.Allowed)]  
    public class ListenArtikelImplementation : IListenArtikelService
    {
        /// <summary>
        /// Parameters and intermediate results of the operation in progress; each public method
        /// overwrites them before its helpers read them.
        /// </summary>
        private ServerParameter _ServerParameter;
        private int _KeyLief;
        private string _Modell;
        private string _Bestellnummer;
        private readonly IListenArtikelMapper _Mapper;
        private readonly IDateiLader _DateiLader;
        private List<Filterkriterium> _Filter;
        private IList<ListenArtikel> _Artikelliste;

        public ListenArtikelImplementation()
            :this(new ListenArtikelMapper(),new IposBilderLader())
        {}

        public ListenArtikelImplementation(IListenArtikelMapper listenArtikelMapper, IDateiLader dateiLader)
        {
            _Mapper = listenArtikelMapper;
            _DateiLader = dateiLader;
        }

        [OperationBehavior(Impersonation = ImpersonationOption.Allowed)]
        public IList<ListenArtikel> SucheArtikelFuer(ServerParameter serverParameter,int keyLief,string modell, string bestellnummer)
        {
            _PruefeUndSpeichereParameter(serverParameter,keyLief, modell, bestellnummer);
            return _ErmittleListenArtikel();
        }

        private IList<ListenArtikel> _ErmittleListenArtikel()
        {
            // The order is required: the filter reads the stored parameters, and the image step
            // iterates the list the database step has just assigned.
            _ErzeugeFilter();
            _LiesDatenAusDatenbank();
            _FuegeArtikelBilderHinzu();
            return _Artikelliste;
        }

        /// <summary>
        /// Calls the file loader once per article, using its Bildname, and overwrites any Bild the
        /// mapper had set.
        /// </summary>
        private void _FuegeArtikelBilderHinzu()
        {
            foreach (var artikel in _Artikelliste)
            {
                artikel.Bild = _DateiLader.LadeDatei(_ServerParameter,artikel.Bildname);
            }
        }

        private void _LiesDatenAusDatenbank()
        {
            _Artikelliste = _Mapper.SucheArtikelFuer(_ServerParameter, _Filter);
        }

        private void _PruefeUndSpeichereParameter(ServerParameter serverParameter, int keyLief, string modell, string bestellnummer)
        {
            if(serverParameter == null)
                throw new ArgumentNullException("serverParameter");
            _ServerParameter = serverParameter;
            _KeyLief = keyLief;
            _Modell = modell;
            _Bestellnummer = bestellnummer;
        }

        private void _ErzeugeFilter()
        {
            _Filter = new List<Filterkriterium>
            {
                _MandantenFilter(),
                _LieferantenFilter(),
                _ModellUndBestellnummerFilter()
            };
        }

        private Filterkriterium _MandantenFilter()
        {
            return _ErstelleFilterkriterium(Filtertyp.StandardFilter, "agru_mandant", _ServerParameter.Mandant, Operator.Gleich);
        }

        private Filterkriterium _LieferantenFilter()
        {
            return _ErstelleFilterkriterium(Filtertyp.StandardFilter, "agru_key_lief", _KeyLief, Operator.Gleich);
        }

        /// <summary>
        /// With no model, the search is a prefix search on the order number, and with no order
        /// number it is a prefix search on the model. For example, model "" and number "AB" yield
        /// aaus_lianr LIKE "AB%". If both are empty, the first branch applies and null + '%' gives
        /// the value "%".
        /// </summary>
        private Filterkriterium _ModellUndBestellnummerFilter()
        {
            if (string.IsNullOrEmpty(_Modell))
            {
                return _ErstelleFilterkriterium(Filtertyp.StandardFilter, "aaus_lianr", _Bestellnummer + '%', Operator.Like);
            }
            if (string.IsNullOrEmpty(_Bestellnummer))
            {
                return _ErstelleFilterkriterium(Filtertyp.StandardFilter, "agru_libez", _Modell + '%', Operator.Like);
            }
            // With both values given, a wrapper criterion with only a FilterListe holds two
            // ODER-typed LIKE criteria, one per field.
            return new Filterkriterium
                {
                    FilterListe = new List<Filterkriterium>
                        {
                            _ErstelleFilterkriterium(Filtertyp.ODER, "aaus_lianr", _Bestellnummer + '%',Operator.Like),
                            _ErstelleFilterkriterium(Filtertyp.ODER, "agru_libez", _Modell + '%', Operator.Like),
                        }
                };
        }

        private Filterkriterium _ErstelleFilterkriterium(Filtertyp typ,string tabellenfeld,object wert, Operator operation)
        {
            return new Filterkriterium
                {
                    Filtertyp = typ,
                    Operator = operation,
                    Tabellenfeld = tabellenfeld,
                    Wert = wert
                };
        }

        [OperationBehavior(Impersonation = ImpersonationOption.Allowed)]
        public IList<ListenArtikel> LadeBilderFuer(ServerParameter serverParameter, List<int> keyAgruListe)
        {
            _ServerParameter = serverParameter;
            try
            {
                _LadeBilderFuer(keyAgruListe);
            }
            catch (Exception e)
            {
                _Artikelliste = new List<ListenArtikel>();
                LogSchreiber.SchreibeException(e, _ServerParameter.UserId, "IPOS");
            }
            return _Artikelliste;
        }

        private void _LadeBilderFuer(List<int> keyAgruListe)
        {
            _Artikelliste = _Mapper.LadeBilderFuer(_ServerParameter, keyAgruListe);
            _FuegeArtikelBilderHinzu();
        }

        [OperationBehavior(Impersonation = ImpersonationOption.Allowed)]
        public IList<ListenArtikel> LadeHerstellerdatenFuer(ServerParameter serverParameter, List<int> keyAgruListe)
        {
            _ServerParameter = serverParameter;
            try
            {
                _LadeHerstellerdatenFuer(keyAgruListe);
            }
            catch (Exception e)
            {
                _Artikelliste = new List<ListenArtikel>();
                LogSchreiber.SchreibeException(e, _ServerParameter.UserId, "IPOS");
            }
            return _Artikelliste;
        }

        private void _LadeHerstellerdatenFuer(List<int> keyAgruListe)
        {
            _Artikelliste = _Mapper.LadeEingenschaftenFuer(_ServerParameter, keyAgruListe);
        }

        [OperationBehavior(Impersonation = ImpersonationOption.Allowed)]
        public IList<ListenArtikel> LadeEingenschaftenFuer(ServerParameter serverParameter, List<int> keyAgruListe)
        {
            _ServerParameter = serverParameter;
            try
            {
                _LadeEingenschaftenFuer(keyAgruListe);
            }
            catch (Exception e)
            {
                _Artikelliste = new List<ListenArtikel>();
                LogSchreiber.SchreibeException(e, _ServerParameter.UserId, "IPOS");
            }
            return _Artikelliste;
        }

        private void _LadeEingenschaftenFuer(List<int> keyAgruListe)
        {
            _Artikelliste = _Mapper.LadeEingenschaftenFuer(_ServerParameter, keyAgruListe);
            _FuegeArtikelBilderHinzu();
        }
    }
}
