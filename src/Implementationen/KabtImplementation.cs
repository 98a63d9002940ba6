using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ServiceModel;
using ElvoNex.Datenzugriff;
using ElvoNex;
using GlobaleDefinitionen;

namespace Implementationen
{
    public class KabtImplementation : ImplementationenBasis<Kabt, IKabtMapper>, IKabtService
    {
        public KabtImplementation()
            : base(new KabtMapper())
        {
            // nichts weiter zu tun hier
        }

        public KabtImplementation(IKabtMapper mapper)
            : base(mapper)
        {
            // nichts weiter zu tun hier
        }

        public KabtImplementation(IKabtMapper mapper, IDbSessionFactory sessionFactory)
            : base(mapper, sessionFactory)
        {
            // nichts weiter zu tun hier
        }

        /// <summary>Gibt eine Liste der Kasseneinträge, die Teil des angegebenen Filterkriteriums sind, zurück</summary>
        /// <param name="serverParameter">serverParameter</param>
        /// <param name="filterwerte">filterwerte</param>
        /// <returns>Connection Type:AllExceptInternal</returns>
        [OperationBehavior(Impersonation = ImpersonationOption.Allowed)]
        public ObservableCollection<Kabt> HoleBonnsFuer(ServerParameter serverParameter, KassenbonUebersichtFilterParameter filterwerte)
        {
            // Any exception is logged and an empty collection returned, so callers get an empty
            // result both on failure and when nothing matches.
            try
            {
                return Mapper.HoleBonnsFuer(serverParameter, filterwerte);
            }
            catch (Exception ex)
            {
                // A null serverParameter is logged with an empty user id instead of causing a
                // second exception.
                LogSchreiber.SchreibeException(ex, serverParameter != null ? serverParameter.UserId : string.Empty, "IPOS");
            }

            return new ObservableCollection<Kabt>();
        }


        /// <summary>Gibt eine Liste der angegebenen Kasseneinträge zurück</summary>
        /// <param name="serverParameter">serverParameter</param>
        /// <param name="bonnrliste">bonnrliste</param>
        /// <returns>Connection Type:AllExceptInternal</returns>
        public ObservableCollection<Kabt> HoleBonnsFuer(ServerParameter serverParameter, IList<string> bonnrliste)
        {
            // Same handling as the filter overload: log, then return an empty collection.
            try
            {
                return Mapper.HoleBonnsFuer(serverParameter, bonnrliste);
            }
            catch (Exception ex)
            {
                LogSchreiber.SchreibeException(ex, serverParameter != null ? serverParameter.UserId : string.Empty, "IPOS");
            }

            return new ObservableCollection<Kabt>();
        }
    }
}
