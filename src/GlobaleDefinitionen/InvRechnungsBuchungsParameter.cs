using System.Runtime.Serialization;

namespace GlobaleDefinitionen
{
    /// <summary>Die Vorgaben einer Buchung der Rechnungskontrolle: ob Rabatte in den Artikelpreis bzw. den Lieferantenstamm gehen.</summary>
    [DataContract]
    public class InvRechnungsBuchungsParameter
    {
        [DataMember] public bool RabattInArtikelPreisUebernehmen { get; set; }
        [DataMember] public bool RabattInLieferantenstammUebernehmen { get; set; }
    }
}
