using GlobaleDefinitionen;

namespace Implementationen
{
    /// <summary>Erzeugt die Basisoperationen, die Implementationen sich teilen.</summary>
    public static class BasisFabrik
    {
        public static IVerzeichnisBasisOperationen VerzeichnisBasisOperationen
        {
            get { return new VerzeichnisBasisOperationen(); }
        }
    }
}
