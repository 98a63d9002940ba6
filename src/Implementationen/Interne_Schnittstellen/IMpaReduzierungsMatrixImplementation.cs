using GlobaleDefinitionen;
using System.Collections.ObjectModel;

namespace Implementationen
{
    public interface IMpaReduzierungsMatrixImplementation
    {
        ObservableCollection<PreisAenderungsMatrix> LadeListe(ServerParameter serverParameter, ReduzierungsMatrixTyp typ);
        FehlerObjekt SpeicherListe(ServerParameter parameter, ObservableCollection<PreisAenderungsMatrix> liste, ReduzierungsMatrixTyp typ);
    }
}
