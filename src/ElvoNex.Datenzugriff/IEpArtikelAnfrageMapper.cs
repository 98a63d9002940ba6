/*
 * Looks up EpArtikel records from scanned codes: by storage place barcode, by article barcode, and
 * by label barcode.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using GlobaleDefinitionen;

namespace ElvoNex.Datenzugriff
{
    public interface IEpArtikelAnfrageMapper : IDatenMapper<EpArtikel>
    {
        ObservableCollection<EpArtikel> HoleArtikelFuerLagerplatz(ServerParameter serverParameter, string lagerplatzBarcode);
        /// <summary>
        /// Returns a single EpArtikel, while HoleArtikelFuerBarcode returns a list.
        /// </summary>
        EpArtikel HoleArtikelFuer(ServerParameter serverParameter, string barcode);
        List<EpArtikel> HoleArtikelFuerBarcode(ServerParameter serverParameter, string barcode);
        /// <summary>
        /// This overload adds a price date and a keyFili to the barcode lookup.
        /// </summary>
        List<EpArtikel> HoleArtikelFuerBarcode(ServerParameter serverParameter, string barcode, DateTime preisdatum, int keyFili);
        EpArtikel HoleArtikelFuerEtikettenbarcode(ServerParameter serverParameter, string etikettenBarcode);
    }
}
