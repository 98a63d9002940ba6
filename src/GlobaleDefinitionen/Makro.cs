/*
 * Carries one stored setting, keyed by mandant, form and name, with its value, as a serializable
 * DataContract.
 */
using System.Runtime.Serialization;

namespace GlobaleDefinitionen
{
    /// <summary>Ein gespeicherter Einstellungswert (Tabelle makro).</summary>
    [DataContract]
    public class Makro : AbbildungBasis
    {
        [DataMember] public short makro_mandant { get; set; }
        [DataMember] public string makro_formular { get; set; }
        [DataMember] public string makro_bezeichnung { get; set; }
        /// <summary>
        /// The value is kept as plain text, whatever it stands for.
        /// </summary>
        [DataMember] public string makro_wert { get; set; }
    }
}
