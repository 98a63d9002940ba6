using System.Runtime.Serialization;

namespace GlobaleDefinitionen
{
    /// <summary>Ein Datensatz der Tabelle orderdetail (nur Mandant und Schluessel; kein Code nennt weitere Spalten).</summary>
    [DataContract]
    public class OrderDetail : AbbildungBasis
    {
        [DataMember] public short orderdetail_mandant { get; set; }
        [DataMember] public int orderdetail_key_orderdetail { get; set; }

        public override string Key
        {
            get { return orderdetail_key_orderdetail.ToString(); }
        }
    }
}
