namespace GlobaleDefinitionen
{
    /// <summary>Die Versandarten (reva).</summary>
    public interface IRevaService : IImplementation<Reva>
    {
        /// <summary>Die Versandart mit dem Kuerzel; null, wenn es sie nicht gibt.</summary>
        Reva LadeVersandart(ServerParameter parameter, string reva);
    }
}
