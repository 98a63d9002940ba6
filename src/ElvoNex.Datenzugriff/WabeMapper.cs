using GlobaleDefinitionen;

namespace ElvoNex.Datenzugriff
{
    /// <summary>Die Warenbewegungen (dbo.wabe). Eine Warenbewegung wird nur angelegt: gespeichert wird sie, gleich mit welchem Status, als neue.</summary>
    public class WabeMapper : DatenMapper<Wabe>, IWabeMapper
    {
        public override FehlerObjekt Speichere(ServerParameter serverParameter, Wabe element)
        {
            element.Status = ElementStatus.Neu;
            return base.Speichere(serverParameter, element);
        }
    }
}
