using System.Runtime.Serialization;

namespace GlobaleDefinitionen
{
    /// <summary>Auswahl der Transfers: die Nummer eines Artikel- oder Paketlieferscheins; leer: alle.</summary>
    [DataContract]
    public class TrfsAuswahlFilterParameter
    {
        /// <summary>
        /// The member name is part of the data contract, so renaming it breaks existing callers.
        /// </summary>
        [DataMember] public string Belegnummer { get; set; }
    }
}
