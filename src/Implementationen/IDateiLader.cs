using GlobaleDefinitionen;

namespace Implementationen
{
    public interface IDateiLader
    {
        /// <summary>Der Inhalt der Datei; null, wenn es sie nicht gibt.</summary>
        byte[] LadeDatei(ServerParameter serverParameter, string dateiname);
    }
}
