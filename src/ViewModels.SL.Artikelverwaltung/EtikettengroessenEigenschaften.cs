using System.Runtime.Serialization;

namespace ViewModels.SL.Artikelverwaltung
{
    /// <summary>
    /// Was fuer eine Kategorie (US, UK, EU) gespeichert wird: das gewaehlte Etikett (EtikettBezeichnung) oder ein neues
    /// (NeuesEtikett, EtikettBezeichnungNeuanlage) und die laufende Nummer der Ab-Groesse.
    /// </summary>
    [DataContract]
    public class EtikettengroessenEigenschaften
    {
        [DataMember] public string Kategorie { get; set; }
        [DataMember] public string EtikettBezeichnung { get; set; }
        [DataMember] public bool NeuesEtikett { get; set; }
        [DataMember] public string EtikettBezeichnungNeuanlage { get; set; }
        [DataMember] public byte LaufendeNummer { get; set; }

        /// <summary>Die Bezeichnung, unter der gespeichert wird: bei einem neuen Etikett die der Neuanlage.</summary>
        public string ErmittleEtikettBezeichnung()
        {
            return NeuesEtikett ? EtikettBezeichnungNeuanlage : EtikettBezeichnung;
        }
    }
}
