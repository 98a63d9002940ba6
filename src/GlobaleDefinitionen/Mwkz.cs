/*
 * Maps a VAT code row with its description, VAT type and selectable flag. Unlike most
 * AbbildungBasis types here, it overrides neither Key nor Bezeichnung.
 */
using System.Runtime.Serialization;

namespace GlobaleDefinitionen
{
    /// <summary>Ein Mehrwertsteuerkennzeichen (Tabelle mwkz).</summary>
    [DataContract]
    public class Mwkz : AbbildungBasis
    {
        [DataMember] public short mwkz_key_mwkz { get; set; }
        [DataMember] public string mwkz_bez { get; set; }
        [DataMember] public short mwkz_mwst_typ { get; set; }
        [DataMember] public bool mwkz_auswaehlbar { get; set; }
    }
}
