/*
 * Maps one season row and exposes it through AbbildungBasis with the season number as Key and
 * sais_bez as Bezeichnung.
 */
using System;
using System.Globalization;
using System.Runtime.Serialization;

namespace GlobaleDefinitionen
{
    /// <summary>Eine Saison (Tabelle sais): Schluessel, Saisonnummer und Bezeichnung.</summary>
    [DataContract]
    public class Sais : AbbildungBasis
    {
        [DataMember] public short sais_mandant { get; set; }
        [DataMember] public short sais_key_saison { get; set; }
        [DataMember] public byte sais_saison { get; set; }
        [DataMember] public string sais_bez { get; set; }
        [DataMember] public byte sais_jzkz { get; set; }
        [DataMember] public DateTime sais_von { get; set; }
        [DataMember] public bool sais_aktiv { get; set; }

        /// <summary>
        /// Uses the byte sais_saison, not the short sais_key_saison, formatted with the invariant
        /// culture; for example, season 7 gives "7" whatever the user's culture is.
        /// </summary>
        public override string Key
        {
            get { return sais_saison.ToString(CultureInfo.InvariantCulture); }
        }

        public override string Bezeichnung
        {
            get { return sais_bez; }
        }
    }
}
