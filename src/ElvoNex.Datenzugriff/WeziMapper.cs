using GlobaleDefinitionen;

namespace ElvoNex.Datenzugriff
{
    /// <summary>Die Zuordnungen (wezi); eine neue bekommt ihren Schluessel aus dem Schluesselzaehler (schl).</summary>
    public class WeziMapper : DatenMapper<Wezi>, IWeziMapper
    {
        protected override void _PruefeSchluesselFelder(Wezi element)
        {
            if (element.wezi_key_wezi == 0)
            {
                element.wezi_key_wezi = new SchluesselGeneratorBasis(DbZugriff).HoleSchluesselFuer(_ServerParameter, "wezi");
            }
        }
    }
}
