/*
 * Declares a WCF contract loading and saving PreisAenderungsMatrix collections by
 * ReduzierungsMatrixTyp.
 */
using GlobaleDefinitionen;
using System.Collections.ObjectModel;
using System.ServiceModel;

namespace Implementationen
{
    /// <summary>
    /// Operation names default to the method names, so renaming a method changes the WCF contract
    /// clients bind to.
    /// </summary>
    [ServiceContract]
    public interface IMpaReduzierungsMatrixImplementation
    {
        [OperationContract]
        ObservableCollection<PreisAenderungsMatrix> LadeListe(ServerParameter serverParameter, ReduzierungsMatrixTyp typ);
        [OperationContract]
        FehlerObjekt SpeicherListe(ServerParameter parameter, ObservableCollection<PreisAenderungsMatrix> liste, ReduzierungsMatrixTyp typ);
    }
}
