/*
 * Carries a supplier and one of its addresses over the data contract and derives key, short name
 * and association flag from the supplier, giving 0, null or false while no supplier is set.
 */
using System.Runtime.Serialization;

namespace GlobaleDefinitionen
{
    /// <summary>Der Kopf eines Retourenbelegs: der Lieferant mit seiner Anschrift der gewuenschten Anschriftart.</summary>
    [DataContract]
    public class RetourenBelegkopf
    {
        [DataMember] public Lief Lief { get; set; }
        [DataMember] public Adre Adre { get; set; }

        /// <summary>
        /// Has no DataMember attribute, so it is not serialized and is computed again from Lief on
        /// each side.
        /// </summary>
        public int KeyLief
        {
            get { return Lief == null ? 0 : Lief.lief_key_lief; }
        }

        public string LiefKurz
        {
            get { return Lief == null ? null : Lief.lief_kurz; }
        }

        public bool LieferantIstVereinigung
        {
            get { return Lief != null && Lief.lief_ist_vereinigung; }
        }
    }
}
