using System.Runtime.Serialization;

namespace GlobaleDefinitionen.Abbildungen.Wareneingang
{
    /// <summary>Die Vorgaben der Wareneingangserfassung, als JSON im makro (Formular WeErfassung, Bezeichnung Einstellungen).</summary>
    [DataContract]
    public class WeEinstellungen
    {
        [DataMember] public int KeyFili { get; set; }
        /// <summary>
        /// WeErfassung carries a field of the same name on each row.
        /// </summary>
        [DataMember] public bool DisposNichtReduzieren { get; set; }
    }
}
