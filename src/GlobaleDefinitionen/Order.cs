using System.Runtime.Serialization;

namespace GlobaleDefinitionen
{
    /// <summary>Ein Datensatz der Tabelle order (nur Mandant und Schluessel; kein Code nennt weitere Spalten).</summary>
    [DataContract]
    public class Order : AbbildungBasis
    {
        [DataMember] public short order_mandant { get; set; }
        [DataMember] public int order_key_order { get; set; }

        public override string Key
        {
            get { return order_key_order.ToString(); }
        }
    }
}
