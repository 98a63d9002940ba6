/*
 * A settable property bag passed through IBuchungsparameterLagerRetourenFilialverschiebung. It
 * holds the source and target branch, supplier and article keys, prices, texts and dates, plus a
 * list of positions. It contains no logic, so every value is whatever the caller sets.
 */
using System;
using System.Collections.Generic;

namespace ElvoNex.Datenzugriff
{
    public class BuchungsparameterLagerRetourenFilialverschiebung : IBuchungsparameterLagerRetourenFilialverschiebung
    {
        public short Mandant { get; set; }
        public short Editor { get; set; }
        public int VonKeyFili { get; set; }
        public int AnKeyFili { get; set; }
        public int KeyLief { get; set; }
        public int KeyAgru { get; set; }
        public short KeyAaus { get; set; }
        /// <summary>
        /// Nullable, so a booking date can be left unset. The same applies to WeDatum, Anlagedatum
        /// and Erledigungsdatum.
        /// </summary>
        public DateTime? Buchungsdatum { get; set; }
        public int KeyPers { get; set; }
        public bool KundeHatErsatz { get; set; }
        public string Bemerkung { get; set; }
        public int KuerzelWo { get; set; }
        public int KuerzelGrund { get; set; }
        public int KuerzelWunsch { get; set; }
        public decimal EkNetto { get; set; }
        public decimal EkBrutto { get; set; }
        public decimal EkKosten { get; set; }
        public decimal VkIstBrutto { get; set; }
        public bool Vertrauenslimit { get; set; }
        public bool BestandReduzieren { get; set; }
        /// <summary>
        /// Nullable, unlike the other branch keys, so no stock branch need be given.
        /// </summary>
        public int? KeyFiliBestand { get; set; }
        public string Versandart { get; set; }
        public decimal Versandkosten { get; set; }
        public string LieferscheinNr { get; set; }
        public string RechnungsNr { get; set; }
        public string Ersatztext { get; set; }
        public decimal Sonstiges1 { get; set; }
        public decimal Sonstiges2 { get; set; }
        public DateTime? WeDatum { get; set; }
        public DateTime? Anlagedatum { get; set; }
        public DateTime? Erledigungsdatum { get; set; }
        /// <summary>
        /// Starts as null unless the caller assigns a list.
        /// </summary>
        public IList<BuchungsparameterLagerRetourenFilialverschiebungPosition> Positionen { get; set; }
        public bool IstRetoure { get; set; }
        public bool IstReklamation { get; set; }
    }
}
