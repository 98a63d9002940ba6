/*
 * Carries the outcome of a barcode lookup in one of three states, each built by a factory method:
 * Ok with delivery notes, NotFound, or Ambigous with the candidate articles. [DataContract] and
 * [DataMember] let it cross the service boundary.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Runtime.Serialization;

namespace GlobaleDefinitionen
{
    /// <summary>Die Lieferscheine zu einem Artikelbarcode; passt der Barcode auf mehrere Artikel, diese statt der Lieferscheine.</summary>
    [DataContract]
    public class HoleLieferscheinUeberArtikelResult
    {
        /// <summary>
        /// True only for results made by Ok; Ambigous leaves it false, so callers must test
        /// Mehrdeutig on its own.
        /// </summary>
        [DataMember] public bool Gefunden { get; set; }
        [DataMember] public bool Mehrdeutig { get; set; }
        [DataMember] public List<EpArtikel> Artikel { get; set; }
        [DataMember] public ObservableCollection<TfLieferschein> Lieferscheine { get; set; }

        public static HoleLieferscheinUeberArtikelResult Ok(ObservableCollection<TfLieferschein> lieferscheine)
        {
            // Artikel gets an empty list so readers need no null check, and the given collection
            // reference is stored itself.
            return new HoleLieferscheinUeberArtikelResult { Gefunden = true, Lieferscheine = lieferscheine, Artikel = new List<EpArtikel>() };
        }

        public static HoleLieferscheinUeberArtikelResult NotFound()
        {
            // Gefunden and Mehrdeutig keep their default false, and both collections are empty but
            // not null.
            return new HoleLieferscheinUeberArtikelResult { Lieferscheine = new ObservableCollection<TfLieferschein>(), Artikel = new List<EpArtikel>() };
        }

        public static HoleLieferscheinUeberArtikelResult Ambigous(List<EpArtikel> artikel)
        {
            // Lieferscheine is left empty rather than null, so code that iterates it needs no
            // extra check for this case.
            return new HoleLieferscheinUeberArtikelResult { Mehrdeutig = true, Artikel = artikel, Lieferscheine = new ObservableCollection<TfLieferschein>() };
        }
    }
}
