namespace GlobaleDefinitionen
{
    public interface IMansService : IImplementation<Mans>
    {
        /// <summary>Die Stammdaten des Mandanten des Aufrufs (Sprache, Land, Hauswaehrung); null ohne Zeile.</summary>
        Mans HoleStandardwerteMitBezeichnung(ServerParameter parameter);
    }
}
