/*
 * Extends the Brie mapper with three filtered reads named for KeyBrik: the checked EAN data, the
 * articles still to process, and their count.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using GlobaleDefinitionen;

namespace ElvoNex.Datenzugriff
{
    public interface IBrieMapper : IDatenMapper<Brie>
    {
        ObservableCollection<Brie> ErmittleAeanGeprueftDatenAnhandKeyBrik(ServerParameter serverParameter, IList<Filterkriterium> filterkriterien);
        /// <summary>
        /// top caps how many rows one call returns, and ErmittleAnzahlNochZuVerarbeitendeArtikel
        /// with the same filter gives the total still open.
        /// </summary>
        ObservableCollection<Brie> ErmittleZuVerarbeitendeArtikelAnhandKeyBrik(ServerParameter serverParameter, IList<Filterkriterium> filterkriterien, int top);
        int ErmittleAnzahlNochZuVerarbeitendeArtikel(ServerParameter serverParameter, IList<Filterkriterium> filterkriterien);
    }
}
