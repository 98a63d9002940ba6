using System;
using ElvoNex.Datenzugriff;
using GlobaleDefinitionen;
using Implementationen;

namespace ElvoNex.Implementationen.Buchungen
{
    /// <summary>Die Dispo-Positionen der Bestellungen (bpag).</summary>
    public class BpagImplementation : ImplementationenBasis<Bpag, IBpagMapper>, IBpagService
    {
        public BpagImplementation() : base(new BpagMapper())
        {
        }

        public BpagImplementation(IBpagMapper mapper, IDbSessionFactory sessionFactory) : base(mapper, sessionFactory)
        {
        }

        public DateTime? ErmittleNaechstenLieferterminFuer(ServerParameter parameter, int keyAgru, byte keyAaus)
        {
            _ErstelleBenoetigtenMapper(parameter);
            return Mapper.ErmittleNaechstenLieferterminFuer(parameter, keyAgru, keyAaus);
        }

        public FilialenImAuftrag ErmittleAnzahlDerFilialenImAuftrag(ServerParameter parameter, int bestellNr)
        {
            _ErstelleBenoetigtenMapper(parameter);
            return Mapper.ErmittleAnzahlDerFilialenImAuftrag(parameter, bestellNr);
        }
    }
}
