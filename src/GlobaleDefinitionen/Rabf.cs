/*
 * Maps one free discount line that belongs to a discount head, and adds a Mandant alias that reads
 * and writes rabf_mandant.
 */
using System.Runtime.Serialization;

namespace GlobaleDefinitionen
{
    /// <summary>Ein freier Rabatt (Tabelle rabf) zum Rabattkopf rabf_typ/rabf_key_rabk/rabf_key_aaus, Position rabf_posnr.</summary>
    [DataContract]
    public class Rabf : AbbildungBasis
    {
        [DataMember] public short rabf_mandant { get; set; }
        [DataMember] public string rabf_typ { get; set; }
        [DataMember] public int rabf_key_rabk { get; set; }
        [DataMember] public byte rabf_key_aaus { get; set; }
        [DataMember] public byte rabf_posnr { get; set; }
        [DataMember] public string rabf_bez { get; set; }
        [DataMember] public decimal rabf_rabatt { get; set; }
        [DataMember] public bool rabf_aktiv { get; set; }
        [DataMember] public bool rabf_additiv { get; set; }

        /// <summary>Der Mandant (= rabf_mandant); LieferantenRabatteSpeicherer setzt ihn so.</summary>
        public short Mandant
        {
            get { return rabf_mandant; }
            // Mandant has no DataMember attribute, so under the data contract only rabf_mandant is
            // serialized; setting either property changes the same value.
            set { rabf_mandant = value; }
        }
    }
}
