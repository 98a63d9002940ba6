using GlobaleDefinitionen;

namespace ElvoNex.Datenzugriff
{
    /// <summary>Die Etikettenzuordnungen (dbo.epza); eine neue Zuordnung ohne Schluessel bekommt den naechsten aus dbo.schl.</summary>
    public class EpzaMapper : DatenMapper<Epza>, IEpzaMapper
    {
        public override FehlerObjekt Speichere(ServerParameter serverParameter, Epza element)
        {
            if (element != null && element.Status == ElementStatus.Neu && element.epza_key_epza == 0)
            {
                element.epza_key_epza = new SchluesselGeneratorBasis(DbZugriff).HoleSchluesselFuer(serverParameter, "epza");
            }
            return base.Speichere(serverParameter, element);
        }
    }
}
