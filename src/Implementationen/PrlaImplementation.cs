/*
 * Adds no members of its own: all Prla behaviour comes from ImplementationenBasis, with a mapper
 * from DatenMapperFabrik or one passed in, optionally with a session factory.
 */
using ElvoNex.Datenzugriff;
using ElvoNex.Implementationen.Buchungen;
using GlobaleDefinitionen;

namespace Implementationen
{
   public class PrlaImplementation : ImplementationenBasis<Prla, IPrlaMapper>, IPrlaService
   {
      public PrlaImplementation() : base( DatenMapperFabrik.Erzeuge<IPrlaMapper>() )
      {
      }

      public PrlaImplementation( IPrlaMapper mapper ) : base( mapper )
      {
      }

      public PrlaImplementation( IPrlaMapper mapper, IDbSessionFactory sessionFactory  ) : base( mapper, sessionFactory )
      {
      }
   }
}
