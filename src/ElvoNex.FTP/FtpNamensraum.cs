namespace ElvoNex.FTP
{
    /// <summary>
    /// Der Namensraum der FTP-Schicht. DateiUploadImplementation bindet ihn ein, ohne etwas daraus zu nutzen;
    /// kein Teil von ElvoNex ruft FTP auf, darum steht hier nur der Namensraum.
    /// </summary>
    internal static class FtpNamensraum
    {
    }
}
