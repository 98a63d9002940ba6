namespace ElvoNex.Implementationen.Buchungen
{
    /// <summary>Die Mapperfabrik, wie die Preisdienste (Arek, Arvk, PreisPosition) sie rufen; sie erzeugt wie <see cref="global::Implementationen.DatenMapperFabrik"/>.</summary>
    public static class DatenMapperFabrikImplementationenBuchungen
    {
        public static T Erzeuge<T>() where T : class
        {
            return global::Implementationen.DatenMapperFabrik.Erzeuge<T>();
        }
    }
}
