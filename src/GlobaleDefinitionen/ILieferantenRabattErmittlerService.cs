/*
 * Determines a supplier's discount by keyLief over WCF, either as one decimal or as a
 * LieferantenRabatt object. Both operations take ServerParameter, while Initialisiere takes an
 * IDbZugriff directly.
 */
using System.ServiceModel;
using ElvoNex.Datenzugriff;
using ElvoNex.GlobaleDefinitionen.Artikelverwaltung.Abbildungen.Artikel;

namespace GlobaleDefinitionen
{
    [ServiceContract]
    public interface ILieferantenRabattErmittlerService
    {
        /// <summary>Fuer Aufrufer im Server (Transaktion von aussen); keine Dienstoperation.</summary>
        void Initialisiere(IDbZugriff dbZugriff);

        [OperationContract]
        decimal ErmittleRabattFuer(ServerParameter serverParameter, int keyLief);

        [OperationContract]
        LieferantenRabatt ErmittleRabattListeFuer(ServerParameter serverParameter, int keyLief);
    }
}
