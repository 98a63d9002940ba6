/*
 * WCF contract with one call that books goods receipts for a list of ANB positions.
 */
using System.Collections.Generic;
using System.ServiceModel;

namespace GlobaleDefinitionen
{
    /// <summary>Bucht den Wareneingang der ausgewaehlten ANB-Positionen, einen je Position.</summary>
    [ServiceContract]
    public interface IAnbWareneingangBucherService
    {
        /// <summary>
        /// The print defaults and booking settings are given once for the whole list, and the
        /// positions come back inside an Ergebnis.
        /// </summary>
        [OperationContract]
        Ergebnis<IList<AnbPosition>> BucheWareneingaenge(ServerParameter serverParameter, IList<AnbPosition> anbpositionen, DruckVorgabe druckVorgabe, WareneingangsBuchnungsEinstellungen buchnungsEinstellungen);
    }
}
