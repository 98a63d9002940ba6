using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ServiceModel;

namespace GlobaleDefinitionen
{
    /// <summary>Die Zeilen der Standardbridge-Importe (brie).</summary>
    [ServiceContract]
    public interface IBrieService : IImplementation<Brie>
    {
        [OperationContract]
        new FehlerObjekt SpeichereListe(ServerParameter parameter, IList<Brie> liste);

        /// <summary>Die Zeilen des Imports; gehoert die Hersteller-GTIN einer Zeile schon einem Artikel, steht er in brie_key_agru.</summary>
        [OperationContract]
        ObservableCollection<Brie> ErmittleAeanGeprueftDatenAnhandKeyBrik(ServerParameter serverParameter, int keyBrik);

        [OperationContract]
        ObservableCollection<Brie> ErmittleArtikelweiseErfolgreichGepruefteDaten(ServerParameter serverParameter, int keyBrik);

        /// <summary>Die Zeilen der ersten <paramref name="top"/> Artikel des Imports, die noch anzulegen sind.</summary>
        [OperationContract]
        ObservableCollection<Brie> ErmittleAnzulegendeArtikel(ServerParameter serverParameter, int keyBrik, int top);

        /// <summary>Die Zahl der Artikel des Imports, die noch anzulegen sind.</summary>
        [OperationContract]
        int ErmittleAnzahlNochZuVerarbeitendeArtikel(ServerParameter serverParameter, int keyBrik);
    }
}
