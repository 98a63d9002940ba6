using System;

namespace ElvoNex.Tools.Basis
{
    /// <summary>Rechnername des Servers und Bearbeiter: so trennen sich die Buchungen mehrerer Bearbeiter auf einem Server.</summary>
    public class PcNameErsteller : IPcNameErsteller
    {
        public string Erstelle(short editor)
        {
            // Example: machine KASSE1 and editor 7 give "KASSE1_7".
            return Environment.MachineName + "_" + editor;
        }
    }
}
