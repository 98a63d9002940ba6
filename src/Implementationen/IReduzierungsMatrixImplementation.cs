/*
 * Same two operations as IMpaReduzierungsMatrixImplementation, loading and saving
 * PreisAenderungsMatrix by ReduzierungsMatrixTyp, but without WCF contract attributes.
 */
using GlobaleDefinitionen;
using System.Collections.ObjectModel;


namespace Implementationen
{
    public interface IReduzierungsMatrixImplementation
    {
        ObservableCollection<PreisAenderungsMatrix> LadeListe(ServerParameter serverParameter, ReduzierungsMatrixTyp typ);
        FehlerObjekt SpeicherListe(ServerParameter parameter, ObservableCollection<PreisAenderungsMatrix> liste, ReduzierungsMatrixTyp typ);
    }
}
