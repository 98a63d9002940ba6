using ElvoNex.Datenzugriff;

namespace ElvoNex.Implementationen.Edifact.Export
{
    /// <summary>Der Auftrag, dessen Positionen einen einheitlichen Liefertermin bekommen.</summary>
    public class BuchungsparameterEinheitlicherLiefertermin : IBuchungsparameter
    {
        /// <summary>
        /// Zero until the caller sets it; this class checks no value.
        /// </summary>
        public int BestNr { get; set; }
    }
}
