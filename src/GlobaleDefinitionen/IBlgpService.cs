namespace GlobaleDefinitionen
{
    /// <summary>Belegpositionen (blgp). Nur im Prozess genutzt: ohne [ServiceContract].</summary>
    public interface IBlgpService : IImplementation<Blgp>
    {
        bool EsExistierenOffeneBelegeFuer(ServerParameter parameter, int keyAgru);
    }
}
