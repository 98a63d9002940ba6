using GlobaleDefinitionen;
using ElvoNex.Datenzugriff;
using ElvoNex.Resourcen;
using GlobaleDefinitionen.Artikelverwaltung;
using ElvoNex.Datenzugriff.Artikelverwaltung;

namespace ElvoNex.Implementationen.Artikelverwaltung.Groessengrid
{
   /// <summary>
   /// Business Logik für alle Afsk Objekte
   /// </summary>
   public class  AfskImplementation : global::Implementationen.ImplementationenBasis<Afsk, IAfskMapper>, IAfskService
   {
      #region Konstruetoren

      /// <summary>
      /// Der Standartkonstruktor
      /// <para>Bei Webservices ist dieser Konstruktor notwendig.</para>
      /// </summary>
       public AfskImplementation()
          : base(new AfskMapper())
      {
      }


       /// <summary>
       /// Initialisiert eine neue Instanz vom Typ <see cref="AfskImplementation"/> mit dem Standard Datenmapper für Afsk.
       /// </summary>
       /// <param name="mapper"></param>
       public AfskImplementation(IAfskMapper mapper)
           : base(mapper)
       {
       }

       /// <summary>
       /// Initialisiert eine neue Instanz vom Typ <see cref="AfskImplementation"/> mit dem Standard Datenmapper für Afsk.
       /// </summary>
       /// <param name="mapper">instanz der Mapperklasse die verwendet werden soll.</param>
       /// <param name="sessionFactory"></param>
       public AfskImplementation(IAfskMapper mapper, IDbSessionFactory sessionFactory)
           : base(mapper, sessionFactory)
       {
       }
      #endregion
   }
}
