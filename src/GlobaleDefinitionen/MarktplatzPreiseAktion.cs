/*
 * Groups one action's header, positions and price calculation settings into one serializable
 * object, and offers one method that stamps the header key into every position.
 */
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;

namespace GlobaleDefinitionen
{
    /// <summary>Eine Marktplatzpreis-Aktion: Kopf (mpak), Positionen (mpap) und wie ihre Preise berechnet werden.</summary>
    [DataContract]
    public class MarktplatzPreiseAktion
    {
        [DataMember] public Mpak Kopf { get; set; }
        [DataMember] public IList<MpaPreismodulArtikel> Positionen { get; set; }
        [DataMember] public MarktplatzPreisBerechnung PreisBerechnung { get; set; }

        /// <summary>
        /// Sets mpap_key_mpak of each position to keyMpak, which is taken from the parameter, not
        /// from Kopf. An empty list changes nothing, and a null Positionen makes ToList throw
        /// ArgumentNullException.
        /// </summary>
        public void TrageKeyMpakInPositionenEin(int keyMpak)
        {
            Positionen.ToList().ForEach(p => p.mpap_key_mpak = keyMpak);
        }
    }
}
