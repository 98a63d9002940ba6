/*
 * Holds figures for one article variant as plain decimals, nullable dates and three period series;
 * it has no logic and no base class. No change check in Artikel looks at it, so edits to it do not
 * count as article changes there.
 */
using System;
using System.Collections.ObjectModel;
using System.Runtime.Serialization;

namespace GlobaleDefinitionen
{
    /// <summary>Die Kennzahlen eines Artikels (einer Ausfuehrung), wie ArtikelKennzahlenErmittler sie eintraegt.</summary>
    [DataContract]
    public class ArtikeldatenKennzahlen
    {
        /// <summary>
        /// The decimal figures default to 0, so a real 0 cannot be told apart from a figure that
        /// was never filled in.
        /// </summary>
        [DataMember] public decimal Kennzahlen_Abverkaufsquote { get; set; }
        [DataMember] public decimal Kennzahlen_Deckungsbeitrag { get; set; }
        [DataMember] public decimal Kennzahlen_Profit { get; set; }
        [DataMember] public decimal Kennzahlen_ProfitValue { get; set; }
        [DataMember] public decimal Kennzahlen_Profitability { get; set; }
        [DataMember] public decimal Kennzahlen_Retourenquote { get; set; }
        [DataMember] public decimal Kennzahlen_Retourenmenge { get; set; }
        [DataMember] public decimal Kennzahlen_Tor { get; set; }
        /// <summary>
        /// The date fields are nullable, so an event that has not happened yet, such as a first
        /// sale, stays null instead of DateTime.MinValue.
        /// </summary>
        [DataMember] public DateTime? Kennzahlen_LetzteBestellung { get; set; }
        [DataMember] public DateTime? Kennzahlen_LetztePromotion { get; set; }
        [DataMember] public DateTime? Kennzahlen_LetzterVerkauf { get; set; }
        [DataMember] public DateTime? Kennzahlen_LetzterWareneingang { get; set; }
        [DataMember] public DateTime? Kennzahlen_NaechsterLiefertermin { get; set; }
        [DataMember] public DateTime? Kennzahlen_NaechsteVerteilung { get; set; }
        [DataMember] public bool ArtikelHatBuchungen { get; set; }
        /// <summary>
        /// The series named for 12 months, 8 weeks and 7 days are not created by any constructor,
        /// so they stay null unless the producer fills them.
        /// </summary>
        [DataMember] public ObservableCollection<KennzahlenWerteZeitraum> Kennzahlen12Monate { get; set; }
        [DataMember] public ObservableCollection<KennzahlenWerteZeitraum> Kennzahlen8Wochen { get; set; }
        [DataMember] public ObservableCollection<KennzahlenWerteZeitraum> Kennzahlen7Tage { get; set; }
    }
}
