namespace GlobaleDefinitionen
{
    /// <summary>Fuehrt einen geplanten Task aus (aus einer Fabrik je Tasks-Wert).</summary>
    public interface ITaskAusfuehrer
    {
        bool ExportErfolgreich { get; }
        void FuehreAus(Task task, ServerParameter parameter);
    }
}
