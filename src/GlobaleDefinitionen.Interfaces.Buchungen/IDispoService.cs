/*
 * WCF contract that books dispo plus and dispo minus together. The list operation takes several
 * DispoBuchungsdaten sets and returns a list of BuchungenFestsortiment, while the single operation
 * returns one.
 */
using System.Collections.Generic;
using System.ServiceModel;
using ElvoNex.GlobaleDefinitionen.Artikelverwaltung.Buchungen;
using GlobaleDefinitionen.Buchungen;

namespace GlobaleDefinitionen.Interfaces.Buchungen
{
    /// <summary>Dispo plus und Dispo minus buchen. Die Rabatt- und Buchungsparameter sind optional.</summary>
    [ServiceContract]
    public interface IDispoService
    {
        [OperationContract]
        IList<BuchungenFestsortiment> BucheDispoPlusUndDispoMinusListe(IList<DispoBuchungsdaten> dispodaten);

        /// <summary>
        /// The rebate list and both parameter objects default to null, so a caller may pass only
        /// the two booking lists.
        /// </summary>
        [OperationContract]
        BuchungenFestsortiment BucheDispoPlusUndDispoMinus(IList<BuchungDispoPlus> dispoPlusListe, IList<BuchungDispoMinus> dispoMinusListe,
            IList<RabattKalkulationPosition> rabattListe = null, ErweiterteRabattParameter erweiterteRabattParameter = null,
            ErweiterteBuchungsParameter erweiterteBuchungsParameter = null);
    }
}
