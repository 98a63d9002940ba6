/*
 * Carries every input of a stock return branch transfer as settable properties. These cover the
 * branches, supplier, article, purchase and sale amounts, shipping and document data, reason
 * codes, several optional dates, and a list of positions.
 */
using System;
using System.Collections.Generic;

namespace ElvoNex.Datenzugriff
{
    /// <summary>Die Parameter von LagerRetourenFilialverschiebung: die Kopfdaten der Lagerretoure und je Groesse die Menge.</summary>
    public interface IBuchungsparameterLagerRetourenFilialverschiebung : IBuchungsparameter
    {
        short Mandant { get; set; }
        short Editor { get; set; }
        /// <summary>
        /// VonKeyFili is the branch the goods leave and AnKeyFili the branch they go to.
        /// </summary>
        int VonKeyFili { get; set; }
        int AnKeyFili { get; set; }
        int KeyLief { get; set; }
        int KeyAgru { get; set; }
        short KeyAaus { get; set; }
        /// <summary>
        /// Buchungsdatum, WeDatum, Anlagedatum and Erledigungsdatum are nullable, so a caller can
        /// leave any of them unset.
        /// </summary>
        DateTime? Buchungsdatum { get; set; }
        int KeyPers { get; set; }
        bool KundeHatErsatz { get; set; }
        string Bemerkung { get; set; }
        /// <summary>
        /// KuerzelWo, KuerzelGrund and KuerzelWunsch are int codes, not text.
        /// </summary>
        int KuerzelWo { get; set; }
        int KuerzelGrund { get; set; }
        int KuerzelWunsch { get; set; }
        /// <summary>
        /// EkNetto, EkBrutto, EkKosten and VkIstBrutto are decimals, so amounts keep exact cents.
        /// </summary>
        decimal EkNetto { get; set; }
        decimal EkBrutto { get; set; }
        decimal EkKosten { get; set; }
        decimal VkIstBrutto { get; set; }
        bool Vertrauenslimit { get; set; }
        bool BestandReduzieren { get; set; }
        /// <summary>
        /// KeyFiliBestand is nullable and sits apart from VonKeyFili and AnKeyFili, so it can name
        /// a third branch or none.
        /// </summary>
        int? KeyFiliBestand { get; set; }
        string Versandart { get; set; }
        decimal Versandkosten { get; set; }
        string LieferscheinNr { get; set; }
        string RechnungsNr { get; set; }
        string Ersatztext { get; set; }
        decimal Sonstiges1 { get; set; }
        decimal Sonstiges2 { get; set; }
        DateTime? WeDatum { get; set; }
        DateTime? Anlagedatum { get; set; }
        DateTime? Erledigungsdatum { get; set; }
        /// <summary>
        /// Holds the per-size quantities as concrete
        /// BuchungsparameterLagerRetourenFilialverschiebungPosition items, not an interface type.
        /// </summary>
        IList<BuchungsparameterLagerRetourenFilialverschiebungPosition> Positionen { get; set; }
        /// <summary>
        /// IstRetoure and IstReklamation are two separate bool flags, each set on its own.
        /// </summary>
        bool IstRetoure { get; set; }
        bool IstReklamation { get; set; }
    }
}
