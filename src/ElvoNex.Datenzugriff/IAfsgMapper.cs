using GlobaleDefinitionen;

namespace ElvoNex.Datenzugriff
{
    public interface IAfsgMapper : IDatenMapper<Afsg>
    {
        /// <summary>Die Fehler des letzten Vorgangs (AfsgImplementation prueft sie nach jedem Speichern).</summary>
        FehlerObjekt AktuelleFehlermeldungen { get; set; }
    }
}
