/*
 * Carries one aggregated booking result row over the wire; unlike the table classes, it does not
 * derive from AbbildungBasis.
 */
using System;
using System.Runtime.Serialization;

namespace GlobaleDefinitionen
{
    /// <summary>Eine Summenzeile der Bestandsbuchungen (bkor) fuer eine Auswertung (Bestandsart); je Buchungsart, wo nach ihr gruppiert wird.</summary>
    [DataContract]
    public class KennzahlenWerteBkor
    {
        /// <summary>
        /// Tags the row with the evaluation it belongs to, so rows of several evaluations can be
        /// told apart in one list.
        /// </summary>
        [DataMember] public BkorWerte Bestandsart { get; set; }
        [DataMember] public short Buchart { get; set; }
        [DataMember] public decimal Menge { get; set; }
        [DataMember] public decimal VerkaufBzwRetourenMenge { get; set; }
        [DataMember] public decimal EkNetto { get; set; }
        [DataMember] public decimal BtEkWert { get; set; }
        [DataMember] public decimal VkIstNetto { get; set; }
        [DataMember] public decimal VkIstBrutto { get; set; }
        /// <summary>
        /// Both dates are nullable, so a row can carry no date at all, which differs from a default
        /// DateTime.
        /// </summary>
        [DataMember] public DateTime? LetztesVerkaufsdatum { get; set; }
        [DataMember] public DateTime? LetztesBestelldatum { get; set; }
    }
}
