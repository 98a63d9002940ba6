using System.Runtime.Serialization;

namespace GlobaleDefinitionen
{
    /// <summary>Ein Eintrag der Tabelle pmvk; kein Code nennt eine Spalte ausser Mandant und Schluessel.</summary>
    [DataContract]
    public class Pmvk : AbbildungBasis
    {
        [DataMember] public short pmvk_mandant { get; set; }
        [DataMember] public int pmvk_key_pmvk { get; set; }

        public override string Key
        {
            get { return pmvk_key_pmvk.ToString(); }
        }
    }
}
