/*
 * Generic read and write operations per element type T, plus InitialisiereImplementation, which
 * takes an IDbZugriff. The interface carries no WCF attributes, so derived service contracts
 * redeclare members with new to expose them.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using ElvoNex.Datenzugriff;

namespace GlobaleDefinitionen
{
    /// <summary>Die allgemeinen Dienstoperationen einer Implementation auf ihrer Tabelle.</summary>
    public interface IImplementation<T>
    {
        void InitialisiereImplementation(IDbZugriff dbZugriff);
        ObservableCollection<T> HoleAlle(ServerParameter parameter);
        ObservableCollection<T> HoleAlleFuerFilter(ServerParameter parameter, IList<Filterkriterium> filterkriterien);
        ObservableCollection<T> HoleKurzliste(ServerParameter parameter);
        /// <summary>
        /// maximaleAnzahlTreffer caps the number of hits for suchText.
        /// </summary>
        ObservableCollection<T> HoleSuchergebnis(ServerParameter parameter, string suchText, int maximaleAnzahlTreffer);
        FehlerObjekt Speichere(ServerParameter parameter, T element);
        FehlerObjekt SpeichereListe(ServerParameter parameter, IList<T> liste);
        FehlerObjekt SpeichereOderAktualisiere(ServerParameter parameter, T element, IList<Filterkriterium> filterkriterien);
        FehlerObjekt Loesche(ServerParameter parameter, T element);
        /// <summary>
        /// Deletes by criteria rather than by element.
        /// </summary>
        FehlerObjekt LoescheFuerFilter(ServerParameter parameter, IList<Filterkriterium> filterkriterien);
    }
}
