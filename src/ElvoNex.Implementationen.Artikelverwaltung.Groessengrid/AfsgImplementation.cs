using System;
using System.Collections;
using System.Collections.Generic;
using System.ServiceModel;
using GlobaleDefinitionen;
using ElvoNex.Datenzugriff;
using ElvoNex.Resourcen;
using ElvoNex;

namespace ElvoNex.Implementationen.Artikelverwaltung.Groessengrid
{
   /// <summary>
   /// Keeps per-call state in fields: the check step fills _ServerParameter and _AfsgPositionen and
   /// the save step reads them, so each call's data lives on the instance until the next call
   /// replaces it.
   /// </summary>
   public class AfsgImplementation : global::Implementationen.ImplementationenBasis<Afsg, IAfsgMapper>, IAfsgService
   {
      #region Felder

      private ServerParameter _ServerParameter;
      private IList<Afsg> _AfsgPositionen;
      #endregion

      /// <summary>
      /// Initialisiert eine neue Instanz vom Typ <see cref="AfsgImplementation" />.
      /// </summary>
      public AfsgImplementation()
         : base(new AfsgMapper())
      {
      }


      /// <summary>
      /// Initialisiert eine neue Instanz vom Typ <see cref="AfsgImplementation"/> mit dem Standard Datenmapper für Afsg.
      /// </summary>
      /// <param name="mapper"></param>
      public AfsgImplementation(IAfsgMapper mapper)
         : base(mapper)
      {
      }

      /// <summary>
      /// Initialisiert eine neue Instanz vom Typ <see cref="AfsgImplementation" />.
      /// </summary>
      /// <param name="mapper">instanz der Mapperklasse die verwendet werden soll.</param>
      /// <param name="sessionFactory"></param>
      public AfsgImplementation (IAfsgMapper mapper, IDbSessionFactory sessionFactory)
	      : base(mapper, sessionFactory)
      {
      }

      /// <summary>
      /// Initialsiert die Grundlegenden Eigenschaften für diese Implementation.
      /// Die Webservice Implementation braucht dleser Methode nicht implementieren.
      /// </summary>
      /// <param name="dbZugriff"></param>
      public override void InitialisiereImplementation(IDbZugriff dbZugriff)
      {
         Mapper.InitialisiereMapper(dbZugriff);
         // SpeichereListe takes its database access from this field, so this method must have run
         // before any save.
         _DbZugriff = dbZugriff;
      }

      /// <summary>
      /// Speichert die Daten der Belegposition in der Datenbank
      /// </summary>
      /// <param name="serverParameter"></param>
      /// <param name="liste"></param>
      [OperationBehavior(Impersonation = ImpersonationOption.Allowed)]
      public override FehlerObjekt SpeichereListe(ServerParameter serverParameter, IList<Afsg> liste)
       {
           try
           {
               // Must run before the save, because _SpeichereListe reads the fields these checks
               // assign.
               _PruefeParameter(serverParameter, liste);
               return _SpeichereListe(_DbZugriff);
           }
           catch (Exception ex)
           {
               // Every exception ends here, argument errors included, so callers only ever get the
               // generic server error. A null serverParameter is logged with an empty user id.
               LogSchreiber.SchreibeException(ex, serverParameter == null ? string.Empty : serverParameter.UserId, "IPOS");

               return new FehlerObjekt(FehlerNummer.AllgemeinerServerFehler);
           }
       }

       /// <summary>
       /// Prüft den Serverparameter und die Belegposition
       /// </summary>
       /// <param name="serverParameter"></param>
       /// <param name="liste"></param>
       private void _PruefeParameter(ServerParameter serverParameter, IList<Afsg> liste)
       {
           _PruefeServerParameter(serverParameter);
           _PruefeBelegPositionen(liste);
       }

       /// <summary>
       /// Prüft den Serverparameter
       /// </summary>
       /// <param name="serverParameter"></param>
       private void _PruefeServerParameter(ServerParameter serverParameter)
       {
           if (serverParameter == null)
           {
               throw new ArgumentNullException("serverParameter");
           }
           _ServerParameter = serverParameter;
       }

       /// <summary>
       /// Prüft die Festsortimentposition in der Liste 
       /// </summary>
       /// <param name="liste"></param>
       private void _PruefeBelegPositionen(IList<Afsg> liste)
       {
           if (liste == null)
           {
               throw new ArgumentNullException("liste");
           }

           // An empty list is rejected rather than treated as a no-op, so saving zero positions
           // yields AllgemeinerServerFehler, not success.
           if (liste.Count == 0)
           {
               throw new ArgumentException(StaticsResourcen.Resourcen["Die_Liste_der_Belegpositionen_darf_nicht_leer_sein"]);
           }

           _AfsgPositionen = liste;
       }

       /// <summary>
       /// Speichert die Daten in der Datenbank
       /// </summary>
       /// <param name="dbZugriff"></param>
       /// <returns></returns>
       private FehlerObjekt _SpeichereListe(IDbZugriff dbZugriff)
       {
           // Initialises the mapper again with the same access object before the loop.
           Mapper.InitialisiereMapper(dbZugriff);

           foreach (var afsg in _AfsgPositionen)
           {
               Mapper.Speichere(_ServerParameter, afsg);

               // Stops at the first position whose save reports errors. Positions before it have
               // already gone through Speichere and are not undone here, and later ones are never
               // attempted.
               if (Mapper.AktuelleFehlermeldungen != null && Mapper.AktuelleFehlermeldungen.HatFehler())
               {
                   return _ErstelleFehlerFuerSpeichern();
               }
           }
           // An FehlerObjekt without errors signals that every position was saved.
           return new FehlerObjekt();
       }

       /// <summary>
       /// Erstellt das Fehlerobjekt für das speichern
       /// </summary>
       /// <returns></returns>
       private FehlerObjekt _ErstelleFehlerFuerSpeichern()
       {
           // Replaces the mapper's own messages with one fixed message, so the caller cannot tell
           // which position failed.
           return new FehlerObjekt(new List<Fehler>() { new Fehler()
                                                   {
                                                       Fehlermeldung = StaticsResourcen.Resourcen["Fehler_beim_Speichern_der_Festsortimentposition"]
                                                   }
           });
       }
   }
}
