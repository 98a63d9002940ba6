/*
 * Defines the generic mapper contract that most mappers shown here extend. InitialisiereMapper
 * hands in an IDbZugriff. After that, the reads return ObservableCollection results, and every
 * write or delete returns a FehlerObjekt. Callers use a ServerParameter on each call.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using GlobaleDefinitionen;

namespace ElvoNex.Datenzugriff
{
    public interface IDatenMapper<T>
    {
        void InitialisiereMapper(IDbZugriff dbZugriff);
        ObservableCollection<T> HoleAlle(ServerParameter serverParameter);
        ObservableCollection<T> HoleAlleFuerFilter(ServerParameter serverParameter, IList<Filterkriterium> filterkriterien);
        ObservableCollection<T> HoleKurzliste(ServerParameter serverParameter);
        /// <summary>
        /// maximaleAnzahlTreffer caps how many hits the search for suchText returns.
        /// </summary>
        ObservableCollection<T> HoleSuchergebnis(ServerParameter serverParameter, string suchText, int maximaleAnzahlTreffer);
        FehlerObjekt Speichere(ServerParameter serverParameter, T element);
        FehlerObjekt SpeichereListe(ServerParameter serverParameter, IList<T> liste);
        /// <summary>
        /// Takes filter criteria beside the element, unlike Speichere, which takes the element
        /// alone.
        /// </summary>
        FehlerObjekt SpeichereOderAktualisiere(ServerParameter serverParameter, T element, IList<Filterkriterium> filterkriterien);
        FehlerObjekt Loesche(ServerParameter serverParameter, T element);
        FehlerObjekt LoescheFuerFilter(ServerParameter serverParameter, IList<Filterkriterium> filterkriterien);
    }
}
