/*
 * Groups a supplier's purchase conditions and extra discounts for a discount calculation.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace GlobaleDefinitionen
{
    /// <summary>Die Einkaufskonditionen eines Lieferanten fuer eine Rabattkalkulation: Konditionen (akek) und Zusatzrabatte.</summary>
    [DataContract]
    public class ErweiterteRabattParameter
    {
        public ErweiterteRabattParameter()
        {
            // Both members are created here, so code working with a new instance can add to
            // AkekListe and set discounts without null checks.
            AkekListe = new List<Akek>();
            Zusatzrabatte = new ErweiterteZusatzrabatte();
        }

        [DataMember] public int KeyLief { get; set; }
        [DataMember] public List<Akek> AkekListe { get; set; }
        [DataMember] public ErweiterteZusatzrabatte Zusatzrabatte { get; set; }
    }
}
