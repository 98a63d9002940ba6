/*
 * Service for ampl rows on ImplementationenBasis; by default its mapper comes from
 * DatenMapperFabrik, and the second constructor accepts any IAmplMapper but no session factory.
 */
using ElvoNex.Datenzugriff;
using GlobaleDefinitionen;

namespace Implementationen
{
    /// <summary>Liest und speichert die Marktplaetze der Artikelausfuehrungen (ampl).</summary>
    public class AmplImplementation : ImplementationenBasis<Ampl, IAmplMapper>, IAmplService
    {
        public AmplImplementation()
            : base(DatenMapperFabrik.Erzeuge<IAmplMapper>())
        {
        }

        public AmplImplementation(IAmplMapper mapper)
            : base(mapper)
        {
        }
    }
}
