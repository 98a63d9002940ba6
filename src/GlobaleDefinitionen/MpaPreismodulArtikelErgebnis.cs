/*
 * Wraps one page of action positions in the shared Ergebnis type, together with the number of the
 * page that Daten holds.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace GlobaleDefinitionen
{
    /// <summary>Eine Seite der Positionen einer Marktplatzpreis-Aktion.</summary>
    [DataContract]
    public class MpaPreismodulArtikelErgebnis : Ergebnis
    {
        [DataMember] public IList<MpaPreismodulArtikel> Daten { get; set; }
        [DataMember] public int AktuelleSeitenzahl { get; set; }
    }
}
