namespace GlobaleDefinitionen
{
    /// <summary>Stammdaten Material (matr).</summary>
    public interface IMatrService : IImplementation<Matr>
    {
    }
}
