namespace ElvoNex.Datenzugriff
{
    /// <summary>Die Parameter von INV_LoeseRechnungszuordnungenAuf: die Rechnung (ivod/ivok) und, wenn nicht leer, die Zuordnungen (wezi, durch Komma getrennt).</summary>
    public interface IBuchungsparameterLoeseRechnungszuordnungenAuf : IBuchungsparameter
    {
        int KeyIvod { get; set; }
        short KeyIvok { get; set; }
        string StringlisteKeyWezi { get; set; }
    }
}
