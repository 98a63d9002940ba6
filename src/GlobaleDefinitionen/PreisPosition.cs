using System.Runtime.Serialization;

namespace GlobaleDefinitionen
{
    /// <summary>Ein Preis einer Groesse: der Einkaufspreis (arek) und der Verkaufspreis (arvk) einer Filiale.</summary>
    [DataContract]
    public class PreisPosition : AbbildungBasis
    {
        [DataMember] public Arek Ek { get; set; }
        [DataMember] public Arvk Vk { get; set; }
    }
}
