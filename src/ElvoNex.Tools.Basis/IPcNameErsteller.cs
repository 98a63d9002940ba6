namespace ElvoNex.Tools.Basis
{
    /// <summary>Der Rechnername, unter dem die Warenbewegungen (wabe) einer Buchung eines Bearbeiters stehen.</summary>
    public interface IPcNameErsteller
    {
        /// <summary>
        /// The same editor on the same machine always gives the same name.
        /// </summary>
        string Erstelle(short editor);
    }
}
