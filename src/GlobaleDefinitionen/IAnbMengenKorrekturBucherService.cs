/*
 * WCF contract with a single booking call for the quantity correction of one ANB position.
 */
using System.Collections.Generic;
using System.ServiceModel;

namespace GlobaleDefinitionen
{
    /// <summary>Bucht die Mengenkorrektur einer ANB-Position: Wareneingang und Dispo-Minus der Restmengen.</summary>
    [ServiceContract]
    public interface IAnbMengenKorrekturBucherService
    {
        /// <summary>
        /// Returns an Ergebnis that wraps a list of AnbPosition rather than a bare FehlerObjekt.
        /// </summary>
        [OperationContract]
        Ergebnis<List<AnbPosition>> Buche(ServerParameter serverParameter, WareneingangBuchungsParameter buchungsParameter, IList<Buchungsmenge> buchungsmengen, AnbPosition anbPosition, IList<PreisPosition> preise, DruckVorgabe druckVorgaben, string keyBeig);
    }
}
