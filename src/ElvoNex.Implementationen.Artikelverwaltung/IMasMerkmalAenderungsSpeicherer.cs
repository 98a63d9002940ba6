/*
 * Declares the service contract that saves the changes held in MasDaten and returns a list of
 * MasMerkmalAenderungErgebnis. Only SpeichereAenderungen is exposed as an operation, and it takes
 * a flag for resetting the running number.
 */
using System.Collections.Generic;
using System.ServiceModel;
using ElvoNex.Datenzugriff;
using GlobaleDefinitionen;

namespace ElvoNex.Implementationen.Artikelverwaltung
{
    [ServiceContract]
    public interface IMasMerkmalAenderungsSpeicherer
    {
        /// <summary>Fuer Aufrufer im Server (Transaktion von aussen); keine Dienstoperation.</summary>
        void Initialisiere(IDbZugriff dbZugriff);

        [OperationContract]
        IList<MasMerkmalAenderungErgebnis> SpeichereAenderungen(ServerParameter serverParameter, MasDaten daten, bool laufendeNummerZurueckSetzen);
    }
}
