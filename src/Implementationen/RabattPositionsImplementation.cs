using System.Collections.Generic;
using ElvoNex.Datenzugriff;
using GlobaleDefinitionen;

namespace Implementationen
{
    /// <summary>
    /// Die Rabattpositionen (prap): SpeichereRabatte legt die Rabatte unter einem neuen Schluessel aus dem Zaehler "prak" an
    /// (derselbe Schluesselraum wie prak, denn beide stehen in bpag_key_prak), Positionen 1..n.
    /// </summary>
    public class RabattPositionsImplementation : ImplementationenBasis<Prap, DatenMapper<Prap>>, IRabattPositionsService
    {
        private const string _Zaehler = "prak";

        public RabattPositionsImplementation() : base(new DatenMapper<Prap>())
        {
        }

        public RabattPositionsImplementation(DatenMapper<Prap> mapper, IDbSessionFactory sessionFactory) : base(mapper, sessionFactory)
        {
        }

        public int? SpeichereRabatte(ServerParameter parameter, IList<Prap> rabatte)
        {
            var schluessel = (_DbZugriff == null ? new SchluesselGeneratorBasis() : new SchluesselGeneratorBasis(_DbZugriff)).HoleSchluesselFuer(parameter, _Zaehler);
            byte posnr = 0;
            foreach (var rabatt in rabatte)
            {
                rabatt.prap_mandant = parameter.Mandant;
                rabatt.prap_key_prap = schluessel;
                rabatt.prap_posnr = ++posnr;
                rabatt.Status = ElementStatus.Neu;
            }
            var fehler = Mapper.SpeichereListe(parameter, rabatte);
            return fehler.HatFehler() ? (int?)null : schluessel;
        }
    }
}
