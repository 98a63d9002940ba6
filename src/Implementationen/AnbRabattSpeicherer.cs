/*
 * Saves supplier discounts and applies discount changes to prices for AnB positions.
 * SpeichereRabatte can first store the discount list for each distinct supplier. It then updates
 * prices: the discounts are stored as Prap entries to get a distribution key, the key is written
 * into every position size, article prices are optionally updated by a percentage, and finally the
 * price change runs. Each of the two stages runs in its own session and FuehreInTransaktionAus
 * call, and the helper services are initialized with that call's IDbZugriff before use. Failures
 * are logged through LogSchreiber and returned.
 */
using System.Collections.Generic;
using System.Linq;
using ElvoNex;
using ElvoNex.Datenzugriff;
using ElvoNex.GlobaleDefinitionen.Artikelverwaltung;
using GlobaleDefinitionen;

namespace Implementationen
{
    public class AnbRabattSpeicherer : IAnbRabattSpeicherer
    {
        /// <summary>
        /// This field is static, so every instance shares it and each constructor call replaces the
        /// factory used by all instances.
        /// </summary>
        private static IDbSessionFactory _DbSessionFactory;
        private readonly IAnbArtikelpreisAktualisierer _AnbArtikelpreisAktualisierer;
        private readonly IRabattWandler _RabattWandler;
        private readonly IRabattPositionsService _RabattPositionsService;
        private readonly IAusfuehrerPreisAenderung _AusfuehrerPreisAenderung;
        private readonly ILieferantenRabatteSpeicherer _LieferantenRabatteSpeicherer;

        /// <summary>
        /// Opens a new session on every call, so each transaction below gets its own.
        /// </summary>
        private readonly System.Func<IDbSession> _DbSession = () => _DbSessionFactory.CreateSession();

        public AnbRabattSpeicherer()
            : this(new DbSessionFactory(), new RabattPositionsImplementation(), new AusfuehrerPreisAenderung(), new AnbArtikelpreisAktualisierer(), new LieferantenRabatteSpeicherer())
        {
        }

        public AnbRabattSpeicherer(IDbSessionFactory factory, IRabattPositionsService rabattPositionsService, IAusfuehrerPreisAenderung ausfuehrerPreisAenderung, IAnbArtikelpreisAktualisierer anbArtikelpreisAktualisierer, ILieferantenRabatteSpeicherer lieferantenRabatteSpeicherer)
        {
            _DbSessionFactory = factory;
            _RabattPositionsService = rabattPositionsService;
            _AusfuehrerPreisAenderung = ausfuehrerPreisAenderung;
            _AnbArtikelpreisAktualisierer = anbArtikelpreisAktualisierer;
            _LieferantenRabatteSpeicherer = lieferantenRabatteSpeicherer;
            // The RabattWandler is always created here and cannot be injected.
            _RabattWandler = new RabattWandler();
        }


        public FehlerObjekt SpeichereRabatte(AnbRabattSpeichernParameter parameter)
        {
            FehlerObjekt fehlerObjekt;
            // The supplier stage runs first and only when requested. Its error ends the call
            // before the price stage starts.
            if (parameter.LieferantenRabatteSpeichern)
            {
                fehlerObjekt = _SpeichereLieferantenrabatteInTransaktion(parameter.Parameter, parameter.Positionen, parameter.RabattListe);
                if (fehlerObjekt.HatFehler())
                {
                    return LogSchreiber.SchreibeLogEintragUndGebeFehlerObjektZurueck(parameter.Parameter, fehlerObjekt);
                }
            }
            fehlerObjekt = _AktualisierePreiseInTransaktion(parameter);
            if (fehlerObjekt.HatFehler())
            {
                return LogSchreiber.SchreibeLogEintragUndGebeFehlerObjektZurueck(parameter.Parameter, fehlerObjekt);
            }
            // On success this is the price stage's own FehlerObjekt.
            return fehlerObjekt;
        }

        private FehlerObjekt _AktualisierePreiseInTransaktion(AnbRabattSpeichernParameter parameter)
        {
            return _DbSession().FuehreInTransaktionAus(dbZugriff => _AktualisierePreise(parameter, dbZugriff));
        }

        private FehlerObjekt _AktualisierePreise(AnbRabattSpeichernParameter parameter, IDbZugriff dbZugriff)
        {
            // Initialization happens before the empty check, so the services are bound to this
            // transaction even when there is nothing to do.
            _InitialisiereAktualisiererMit(dbZugriff);

            if (parameter.Positionen == null || !parameter.Positionen.Any())
            {
                return new FehlerObjekt();
            }
            // KeyPrak must be set on the sizes before the price updates below receive the same
            // positions.
            _TrageSchluesselFuerRabattverteilungEin(parameter.Parameter, parameter.Positionen, parameter.RabattListe);

            FehlerObjekt fehlerObjekt = _AktualisiereArtikelpreise(parameter);

            if (fehlerObjekt.HatFehler())
            {
                return fehlerObjekt;
            }
            // The price change runs only if the article price step reported no error.
            return _AusfuehrerPreisAenderung.AktualisierePreiseFuer(parameter.Parameter, parameter.Positionen);
        }

        private FehlerObjekt _AktualisiereArtikelpreise(AnbRabattSpeichernParameter parameter)
        {
            // Without RabattInArtikelpreiseUebernehmen this step is skipped with an error-free
            // result.
            if (!parameter.RabattInArtikelpreiseUebernehmen)
                return new FehlerObjekt();

            return _AnbArtikelpreisAktualisierer.AktualisiereFuer(parameter.Parameter, parameter.Rabattprozent,
                parameter.Positionen);
        }

        private void _InitialisiereAktualisiererMit(IDbZugriff dbZugriff)
        {
            _RabattPositionsService.InitialisiereImplementation(dbZugriff);
            _AusfuehrerPreisAenderung.Initialisiere(dbZugriff);
            _AnbArtikelpreisAktualisierer.Initialisiere(dbZugriff);
        }

        private void _TrageSchluesselFuerRabattverteilungEin(ServerParameter parameter, IEnumerable<AnbPosition> positionen, IList<Rabf> rabatte)
        {
            var schluesselFuerRabattverteilung = _ErmittleSchluesselFuerRabattverteilung(parameter, rabatte);
            // Every size of every position gets the same key, including a null key.
            foreach (AnbPositionGroesse anbPositionGroesse in positionen.SelectMany(position => position.Groessen))
            {
                anbPositionGroesse.KeyPrak = schluesselFuerRabattverteilung;
            }
        }

        private int? _ErmittleSchluesselFuerRabattverteilung(ServerParameter parameter, IList<Rabf> rabatte)
        {
            // When there are no discounts to distribute, the key is null, and that null is then
            // written into KeyPrak on all sizes.
            if (_RabattlisteIstLeer(rabatte))
                return null;

            return _RabattPositionsService.SpeichereRabatte(parameter, _RabattWandler.Wandle<Prap>(rabatte));
        }

        private bool _RabattlisteIstLeer(IList<Rabf> rabatte)
        {
            // Empty also covers lists whose rabf_rabatt values are all zero; for example, [0, 0]
            // counts as empty but [0, 5] does not.
            return rabatte == null || !rabatte.Any() || rabatte.Count(x => x.rabf_rabatt != 0).Equals(0);
        }

        private FehlerObjekt _SpeichereLieferantenrabatteInTransaktion(ServerParameter parameter, IEnumerable<AnbPosition> positionen, IList<Rabf> rabatte)
        {
            return _DbSession().FuehreInTransaktionAus(dbZugriff => _SpeichereLieferantenrabatte(parameter, positionen, rabatte, dbZugriff));
        }

        private FehlerObjekt _SpeichereLieferantenrabatte(ServerParameter parameter, IEnumerable<AnbPosition> positionen, IList<Rabf> rabatte, IDbZugriff dbZugriff)
        {
            IList<int> lieferanten = _ErmittleLieferantAus(positionen);
            // When no supplier is found, no services are initialized and nothing is saved.
            if (!lieferanten.Any())
            {
                return new FehlerObjekt();
            }
            _InitialisiereServicesMit(dbZugriff);
            return _SpeichereLieferantenrabatteFuer(parameter, lieferanten, rabatte, dbZugriff);
        }

        private void _InitialisiereServicesMit(IDbZugriff dbZugriff)
        {
            _LieferantenRabatteSpeicherer.InitialisiereDbzugriff(dbZugriff);
        }

        private IList<int> _ErmittleLieferantAus(IEnumerable<AnbPosition> positionen)
        {
            if (positionen != null)
            {
                // Returns the distinct KeyLief values; for example, positions with 3, 3 and 8 give
                // [3, 8]. A null sequence gives an empty list.
                return positionen.Select(x => x.KeyLief).Distinct().ToList();
            }
            return new List<int>();
        }

        private FehlerObjekt _SpeichereLieferantenrabatteFuer(ServerParameter parameter, IEnumerable<int> lieferanten, IList<Rabf> rabatte, IDbZugriff dbZugriff)
        {
            FehlerObjekt fehlerObjekt = new FehlerObjekt();
            // Saves the same discount list for each supplier in turn and stops at the first error,
            // leaving later suppliers untouched. With no suppliers, the initial error-free object
            // is returned.
            foreach (int lieferant in lieferanten)
            {
                fehlerObjekt = _LieferantenRabatteSpeicherer.SpeichereRabatte(parameter, lieferant, rabatte);
                if (fehlerObjekt.HatFehler())
                {
                    return fehlerObjekt;
                }
            }
            return fehlerObjekt;
        }
    }
}
