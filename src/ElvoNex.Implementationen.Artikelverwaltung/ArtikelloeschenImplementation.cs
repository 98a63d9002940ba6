/*
 * Deletes an article only after the checker reports no errors, then marks it deleted and removes
 * its barcodes inside one database transaction. The transaction body is handed to the session as a
 * delegate. Inside it, both services are first bound to the transaction's database access. After a
 * successful transaction the key of the next article is looked up and returned in the result.
 */
using System;
using System.Collections.Generic;
using Implementationen;
using ElvoNex.Datenzugriff;
using GlobaleDefinitionen;

namespace ElvoNex.Implementationen.Artikelverwaltung
{
    public class ArtikelloeschenImplementation : IArtikelloeschenImplementation
    {
        internal IDbSessionFactory _SessionFactory;
        private IDbSession _DbSession;

        private readonly IArtikelLoeschPruefer _Pruefer;
        private readonly IAgruService _AgruService;
        private readonly IAeanService _AeanService;

        protected IDbSession DbSession
        {
            // The session is created on first use and then reused for later deletions by this
            // instance; the setter lets a session be supplied instead.
            get { return _DbSession ?? (_DbSession = _SessionFactory.CreateSession()); }
            set { _DbSession = value; }
        }

        public ArtikelloeschenImplementation()
            : this(new ArtikelLoeschPruefer(), new AgruImplementation(), new AeanImplementation(), new DbSessionFactory())
        { }

        public ArtikelloeschenImplementation(IArtikelLoeschPruefer pruefer, IAgruService agruService,
                                            IAeanService aeanService, IDbSessionFactory sessionFactory)
        {
            _Pruefer = pruefer;
            _AgruService = agruService;
            _AeanService = aeanService;
            _SessionFactory = sessionFactory;
        }

        public FehlerObjekt Loesche(ServerParameter parameter, int keyAgru)
        {
            FehlerObjekt fehler = _Pruefer.KannGeloeschtWerden(parameter, keyAgru);

            // If the checker found any reason, nothing is written and its messages are returned
            // unchanged.
            if (!fehler.HatFehler())
            {
              return _Loesche(parameter, keyAgru);
            }

            return fehler;
        }

        private FehlerObjekt _Loesche(ServerParameter parameter, int keyAgru)
        {
            var returnwert = DbSession.FuehreInTransaktionAus(_LoescheInTransaktion(parameter, keyAgru));

            if (returnwert.HatFehler())
            {
                return returnwert;
            }
            // Runs after the transaction has finished. When no next article exists,
            // EingefuegterSchluessel stays as the transaction result left it.
            var naechsterGueltigerArtikel = _AgruService.ErmittleNaechstenArtikelFuer(parameter, keyAgru);

            if (naechsterGueltigerArtikel != null)
            {
                returnwert.EingefuegterSchluessel = naechsterGueltigerArtikel.agru_key_agru.ToString();
            }

            return returnwert;
        }

        protected Func<IDbZugriff, FehlerObjekt> _LoescheInTransaktion(ServerParameter parameter, int keyAgru)
        {
            // Wraps the overload below so the session can call it with the database access it
            // opens for the transaction.
            return dbZugriff => _LoescheInTransaktion(parameter, keyAgru, dbZugriff);
        }

        private FehlerObjekt _LoescheInTransaktion(ServerParameter parameter, int keyAgru, IDbZugriff dbZugriff)
        {
            // Binds both services to this transaction's access before either of them writes.
            _InitialisiereImplementationenMitDbZugriff(dbZugriff);

            FehlerObjekt fehler = _AgruService.SetzeLoeschkennzeichenFuer(parameter, keyAgru);

            // If setting the deletion mark fails, the barcodes are left untouched and that error
            // is returned.
            if (fehler.HatFehler())
            {
                return fehler;
            }

            fehler = _AeanService.LoescheFuerFilter(parameter, _ErstelleBarcodeFilter(keyAgru));

            return fehler;
        }

        /// <summary>
        /// Selects barcode rows whose aean_key_agru equals the article key; for example, key 42
        /// gives aean_key_agru = 42.
        /// </summary>
        protected virtual List<Filterkriterium> _ErstelleBarcodeFilter(int keyAgru)
        {
            return new List<Filterkriterium>
                       {
                           new Filterkriterium
                               {
                                   Filtertyp = Filtertyp.Where,
                                   Operator = Operator.Gleich,
                                   Tabellenfeld = "aean_key_agru",
                                   Wert = keyAgru
                               }
                       };
        }


        private void _InitialisiereImplementationenMitDbZugriff(IDbZugriff dbZugriff)
        {
            _AeanService.InitialisiereImplementation(dbZugriff);
            _AgruService.InitialisiereImplementation(dbZugriff);
        }
    }
}
