/*
 * Maps an invoice header as shown in invoice control, identified by the pair IvokKeyIvod and
 * IvokKeyIvok.
 */
using System;
using System.Runtime.Serialization;

namespace GlobaleDefinitionen
{
    /// <summary>Ein Kopf (ivok) einer Lieferantenrechnung in der Rechnungskontrolle: Datei (ivod) und Rechnung (ivok).</summary>
    [DataContract]
    public class InvRechnungskopf
    {
        [DataMember] public int IvokKeyIvod { get; set; }
        /// <summary>
        /// IvokKeyIvok is a short, like KeyIvok in InvRechnungsposition and
        /// InvRechnungsSchluesseln, so the pair carries over between these types unchanged.
        /// </summary>
        [DataMember] public short IvokKeyIvok { get; set; }
        [DataMember] public int IvokKeyLief { get; set; }
        [DataMember] public string Rechnungsnummer { get; set; }
        /// <summary>
        /// Rechnungsdatum is non-nullable and reads as DateTime.MinValue when unset.
        /// </summary>
        [DataMember] public DateTime Rechnungsdatum { get; set; }
        [DataMember] public decimal RechnungsBetrag { get; set; }
        [DataMember] public decimal Rabatt { get; set; }
        [DataMember] public bool Erledigt { get; set; }
        [DataMember] public Rechnungsstatus Rechnungsstatus { get; set; }
    }
}
