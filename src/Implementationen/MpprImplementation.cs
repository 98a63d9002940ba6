/*
 * Saves the marketplace prices of an action document in two steps. SpeichereMarktplatzpreise
 * stamps the action with the current time and the saved status, then writes it through the mapper.
 * Only when that write reports no errors does it pass the action key, with null as the third
 * argument, to AktualisiereMarktplatzpreiseAusMppr of the injected service, and it returns that
 * call's errors.
 */
using ElvoNex.Datenzugriff;
using ElvoNex.Resourcen;
using GlobaleDefinitionen;

namespace Implementationen
{
    public class MpprImplementation : ImplementationenBasis<Mppr, IMpprMapper>, IMpprService
    {
        private readonly IMpapService _MpapService;

        public MpprImplementation()
            : this(new MpprMapper(), new MpapImplementation())
        {

        }

        public MpprImplementation(
            IMpprMapper mapper,
            IMpapService mpapService)
            : base(mapper)
        {
            _MpapService = mpapService;
        }

        /// <summary>
        /// This variant also passes a session factory to the base class.
        /// </summary>
        public MpprImplementation(
            IMpprMapper mapper,
            IDbSessionFactory sessionFactory,
            IMpapService mpapService)
            : base(mapper, sessionFactory)
        {
            _MpapService = mpapService;
        }

        /// <summary>
        /// Übernimmt die Marktplatzpreise aus dem AKtionsbeleg.
        /// </summary>
        /// <param name="serverParameter">Definiert die aktuelle Session.</param>
        /// <param name="aktion">Aktionsbeleg, muss mpak_key_mpak beinhalten.</param>
        /// <returns></returns>
        public FehlerObjekt SpeichereMarktplatzpreise(
            ServerParameter serverParameter, Mpak aktion)
        {
            // These fields are set on the caller's object before the write, so the object stays
            // changed even when the mapper reports errors.
            aktion.mpak_uebernahmedatum = DatumsBereitsteller.Jetzt();
            aktion.mpak_status = (byte)KalkulationsStatus.MarktplatzpreiseGespeichert;

            var fehlerListe =
                Mapper.AktualisiereMarktplatzPreise(serverParameter, aktion);

            // On mapper errors the second update is skipped, and those errors are returned
            // unchanged.
            if (fehlerListe.HatFehler())
            {
                return fehlerListe;
            }

            return _MpapService.AktualisiereMarktplatzpreiseAusMppr(
                serverParameter, aktion.mpak_key_mpak, null);
        }
    }
}
