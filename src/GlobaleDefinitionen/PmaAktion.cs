/*
 * Pairs an action head with its positions and lets a caller stamp one head key onto every
 * position.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace GlobaleDefinitionen
{
    /// <summary>Eine Preismodul-Aktion: Kopf und Positionen.</summary>
    [DataContract]
    public class PmaAktion
    {
        [DataMember] public Pmak Kopf { get; set; }
        [DataMember] public List<PreismodulArtikel> Positionen { get; set; }

        public void TrageKeyPmakInPositionenEin(int keyPmak)
        {
            // Positionen must be set, because iterating null throws NullReferenceException; an
            // empty list leaves nothing changed.
            foreach (var position in Positionen)
            {
                position.pmap_key_pmak = keyPmak;
            }
        }
    }
}
