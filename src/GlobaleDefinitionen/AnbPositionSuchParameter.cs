/*
 * Bundles four separately serialized lists of AnbAusgewaehltePosition, one per search kind, into
 * one data contract.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace GlobaleDefinitionen
{
    /// <summary>Die Suchpositionen, mit denen die ANB-Positionen nach einer Aenderung neu geladen werden.</summary>
    [DataContract]
    public class AnbPositionSuchParameter
    {
        /// <summary>
        /// No constructor creates these lists, so any list the sender leaves unset arrives as null.
        /// </summary>
        [DataMember] public IList<AnbAusgewaehltePosition> SuchpositionenMitAuftrag { get; set; }
        [DataMember] public IList<AnbAusgewaehltePosition> SuchpositionenOhneAuftrag { get; set; }
        [DataMember] public IList<AnbAusgewaehltePosition> SuchpositionenFuerDesAdv { get; set; }
        [DataMember] public IList<AnbAusgewaehltePosition> SuchpositionenFuerNeuenArtikel { get; set; }
    }
}
