/*
 * Maps one quantity discount line of a discount head for serialization.
 */
using System.Runtime.Serialization;

namespace GlobaleDefinitionen
{
    /// <summary>Ein Mengenrabatt (Tabelle rabm): ab rabm_abmenge Stueck rabm_rabatt Prozent, zum Rabattkopf rabm_typ/rabm_key_rabk/rabm_key_aaus.</summary>
    [DataContract]
    public class Rabm : AbbildungBasis
    {
        [DataMember] public short rabm_mandant { get; set; }
        [DataMember] public string rabm_typ { get; set; }
        [DataMember] public int rabm_key_rabk { get; set; }
        [DataMember] public byte rabm_key_aaus { get; set; }
        [DataMember] public byte rabm_posnr { get; set; }
        /// <summary>
        /// The threshold is a decimal, so fractional quantities are possible; each line has its own
        /// position number and active flag.
        /// </summary>
        [DataMember] public decimal rabm_abmenge { get; set; }
        [DataMember] public decimal rabm_rabatt { get; set; }
        [DataMember] public bool rabm_aktiv { get; set; }
    }
}
