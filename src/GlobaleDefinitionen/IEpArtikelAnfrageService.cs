/*
 * Looks up EpArtikel over WCF by storage-location barcode, article barcode or label barcode.
 * Barcode lookups come as a single result or as a list, and the list form can also be priced for a
 * date and a Filiale.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ServiceModel;

namespace GlobaleDefinitionen
{
    /// <summary>Artikelabfragen der IPOS-Handhelds und der EP-Anzeige (elektronische Preise).</summary>
    [ServiceContract]
    public interface IEpArtikelAnfrageService
    {
        [OperationContract]
        ObservableCollection<EpArtikel> HoleArtikelFuerLagerplatz(ServerParameter serverParameter, string lagerplatzBarcode);

        [OperationContract]
        EpArtikel HoleArtikelFuer(ServerParameter serverParameter, string barcode);

        [OperationContract]
        List<EpArtikel> HoleArtikelFuerBarcode(ServerParameter serverParameter, string barcode);

        /// <summary>
        /// preisdatum and keyFili choose which price applies, which HoleArtikelFuerBarcode does
        /// not.
        /// </summary>
        [OperationContract]
        List<EpArtikel> HoleArtikelFuerBarcodeFuerPreisdatum(ServerParameter serverParameter, string barcode, DateTime preisdatum, int keyFili);

        [OperationContract]
        EpArtikel HoleArtikelFuerEtikettenbarcode(ServerParameter serverParameter, string etikettenBarcode);
    }
}
