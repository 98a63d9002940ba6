/*
 * WCF read contract for AvwArtikel: a filter query, the same query narrowed by the booking process
 * and the visible columns, and the dates of future prices.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ServiceModel;

namespace GlobaleDefinitionen
{
    /// <summary>Die Artikel der Artikelverwaltung (AvwArtikel). Mono: nicht von IImplementation abgeleitet, weil die Klasse OperationBehavior traegt.</summary>
    [ServiceContract]
    public interface IAvwArtikelService
    {
        /// <summary>
        /// aktuellerVorgang and sichtbareSpalten come on top of the filter criteria, which
        /// HoleAlleFuerFilter below takes alone.
        /// </summary>
        [OperationContract]
        ObservableCollection<AvwArtikel> HoleAlleFuerFilterUndVorgang(ServerParameter serverParameter, IList<Filterkriterium> filterkriterien, BuchungsVorgaenge aktuellerVorgang, SichtbareSpaltenArt sichtbareSpalten);

        [OperationContract]
        ObservableCollection<AvwArtikel> HoleAlleFuerFilter(ServerParameter parameter, IList<Filterkriterium> filterkriterien);

        [OperationContract]
        IList<DateTime> HoleAlleDatumswerteVonZukuenftigenPreisen(ServerParameter serverparameter, int keyAgru, byte keyAaus);
    }
}
