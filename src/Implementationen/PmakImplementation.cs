/*
 * Service for price action headers (Pmak). The read methods pass straight through to the mapper.
 * Speichere gives headers with status Neu a new key from the key generator and the mapper's next
 * running number before the mapper saves them. The default constructor creates a generator for
 * "pmak", and the others take an injected one. A save returns the mapper's current errors if there
 * are any, otherwise an object carrying the inserted key. Any exception is logged and turned into
 * an unknown-error result.
 */
using System;
using System.Collections.ObjectModel;
using System.Globalization;
using ElvoNex;
using ElvoNex.Datenzugriff;
using GlobaleDefinitionen;

namespace Implementationen
{
    public class PmakImplementation : ImplementationenBasis<Pmak, IPmakMapper>, IPmakService
    {
        private readonly ISchluesselGenerator _SchluesselGenerator;

        public PmakImplementation() : base(new PmakMapper())
        {
            _SchluesselGenerator = new SchluesselGenerator("pmak");
        }

        public PmakImplementation(IPmakMapper mapper, ISchluesselGenerator schluesselGenerator) : base(mapper)
        {
            _SchluesselGenerator = schluesselGenerator;
        }

        public PmakImplementation(IPmakMapper mapper, IDbSessionFactory sessionFactory,
            ISchluesselGenerator schluesselGenerator) : base(mapper, sessionFactory)
        {
            _SchluesselGenerator = schluesselGenerator;
        }

        public ObservableCollection<Pmak> HoleAlleKopfdaten(ServerParameter serverParameter)
        {
            return Mapper.HoleAlleKopfdaten(serverParameter);
        }

        public ObservableCollection<Pmak> HoleAlleNichtAbgelaufendenKopfdaten(ServerParameter serverParameter)
        {
            return Mapper.HoleAlleNichtAbgelaufendenKopfdaten(serverParameter);
        }

        public ObservableCollection<Pmak> HoleAlleAbgelaufendenKopfdaten(ServerParameter serverParameter)
        {
            return Mapper.HoleAlleAbgelaufendenKopfdaten(serverParameter);
        }

        public ObservableCollection<Pmak> HoleKopfFuer(ServerParameter serverParameter, int keyPmak)
        {
            return Mapper.HoleKopfFuer(serverParameter, keyPmak);
        }

        public override FehlerObjekt Speichere(ServerParameter parameter, Pmak pmak)
        {
            try
            {
                // The key and number must be set before the mapper saves, so that the new header
                // is stored with them.
                var fehlerObjektNeu = _TrageNeuenSchluesselInKopfEin(pmak, parameter);

                base.Mapper.Speichere(parameter, pmak);

                // Mapper errors take precedence over the result from key assignment. That result
                // is empty for headers that are not new.
                return base.Mapper.AktuelleFehlermeldungen != null && base.Mapper.AktuelleFehlermeldungen.HatFehler()
                    ? base.Mapper.AktuelleFehlermeldungen
                    : fehlerObjektNeu;
            }
            catch (Exception e)
            {
                LogSchreiber.SchreibeException(e, parameter.UserId, "Preismodul");
                return new FehlerObjekt(FehlerNummer.Unbekannt);
            }
        }

        private FehlerObjekt _TrageNeuenSchluesselInKopfEin(Pmak kopf, ServerParameter parameter)
        {
            // Headers that are not new keep their key and number.
            if (kopf.Status != ElementStatus.Neu)
                return new FehlerObjekt();

            kopf.pmak_key_pmak = _SchluesselGenerator.HoleSchluesselFuer(parameter);
            kopf.pmak_nummer = Mapper.ErmittleNaechsteLaufendeNummer(parameter);
            return new FehlerObjekt {EingefuegterSchluessel = _ErstelleEingefuegtenSchluessel(kopf)};
        }

        private string _ErstelleEingefuegtenSchluessel(Pmak kopf)
        {
            // The key is joined to the running number with a comma. Example: key 4711 and number
            // 12 give "4711,12".
            return string.Concat(kopf.pmak_key_pmak.ToString(CultureInfo.InvariantCulture), ",", kopf.pmak_nummer);
        }
    }
}
