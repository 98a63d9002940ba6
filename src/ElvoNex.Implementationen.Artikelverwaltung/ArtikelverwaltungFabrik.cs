/*
 * Hands out concrete objects for requested interface types or task values, in three ways. The
 * parameterless Erzeuge matches T against a fixed set of service interfaces, and the object
 * overload switches on a Tasks value to pick a task executor. Both of these return null when
 * nothing matches. The static overload first asks the database settings whether the data is
 * encrypted and uses that flag to choose or configure a mapper. It throws NotSupportedException
 * for any other type. The manual-article exporter is built through a replaceable static delegate
 * rather than directly.
 */
using System;
using ElvoNex.Datenzugriff;
using ElvoNex.Implementationen.Artikelverwaltung.ElektronischePreise;
using ElvoNex.Implementationen.Artikelverwaltung.ExportManuelleArtikel;
using ElvoNex.Implementationen.Artikelverwaltung.Schaufenster;
using ElvoNex.Implementationen.Buchungen;
using ElvoNex.Resourcen;
using GlobaleDefinitionen;
using Implementationen;
using Implementationen.Artikelverwaltung;
using Implementationen.Schaufenster;

namespace ElvoNex.Implementationen.Artikelverwaltung
{
    public class ArtikelverwaltungFabrik : IFabrik
    {
        public static IFabrik Invoke()
        {
            return new ArtikelverwaltungFabrik();
        }

        /// <summary>
        /// T must equal an interface exactly: asking for a base or derived interface matches none
        /// of these tests and falls through to null.
        /// </summary>
        public T Erzeuge<T>() where T : class
        {
            if ( typeof( T ) == typeof( IBkopService ) ) return new BkopImplementation() as T;
            if ( typeof( T ) == typeof( IBparService ) ) return new BparImplementation() as T;
            if ( typeof( T ) == typeof( IBpagService ) ) return new BpagImplementation() as T;
            // The exporter is built through the static delegate below instead of `new`, so
            // assigning another Func to that field changes what every factory instance returns.
            if ( typeof( T ) == typeof( IManuelleArtikelExportierer ) ) return ManuelleArtikelExportierer() as T;
            if ( typeof( T ) == typeof( IAgruService ) ) return new AgruImplementation() as T;
            if ( typeof( T ) == typeof( IBestellBriefService ) ) return new BestellBriefImplementation() as T;
            if ( typeof( T ) == typeof( IAttrService ) ) return new AttrImplementation() as T;

            return null;
        }

        /// <summary>
        /// This field is static and assignable within the assembly, so a replacement stays in
        /// effect for all callers until it is assigned again.
        /// </summary>
        internal static Func<IManuelleArtikelExportierer> ManuelleArtikelExportierer =
           () => new ManuelleArtikelExportierer();

        public T Erzeuge<T>( object parameter ) where T : class
        {
            T ergebnis = null;

            // A parameter that is null or not a boxed Tasks value becomes the Tasks value 0.
            // Unless one of the cases below has that value, the result stays null.
            Tasks task = parameter is Tasks ? ( Tasks ) parameter : 0;
            switch ( task )
            {
                case Tasks.ARTMAN_EXPORT_MANUELLER_ARTIKEL:
                    ergebnis = new ExportManuelleArtikelTaskAusfuehrer() as T;
                    break;
                case Tasks.ARTMAN_EP_BEARBEITEN:
                    ergebnis = new EpAktualisierungTaskAusfuehrer() as T;
                    break;
                case Tasks.ARTMAN_SCHAUFENSTER_IMPORT:
                    ergebnis = new SchaufensterArtikelImportTaskAusfuehrer() as T;
                    break;
                case Tasks.ARTMAN_SCHAUFENSTER_EXPORT:
                    // Both Schaufenster export tasks use the same executor class and differ only
                    // in the exporter passed to its constructor.
                    ergebnis = new SchaufensterArtikelExportTaskAusfuehrer(new SchaufensterArtikelExportierer()) as T;
                    break;
                case Tasks.ARTMAN_ELVONEX_SCHAUFENSTER_EXPORT:
                    ergebnis = new SchaufensterArtikelExportTaskAusfuehrer(new ElvoNexSchaufensterArtikelExportierer()) as T;
                    break;
            }

            return ergebnis;
        }

        /// <summary>
        /// The encryption check runs before any type test, so even an unsupported T causes a
        /// settings lookup before the exception below.
        /// </summary>
        public static T Erzeuge<T>( ServerParameter serverParameter, IDbZugriff dbZugriff )
        {
            bool istDieDbVerschluesselt = _IstDieDbVerschluesselt( serverParameter, dbZugriff );

            if ( typeof( T ) == typeof( IRetourenKundenanschreibenMapper ) )
            {
               return ( T ) _ErzeugeRetourenKundenanschreibenMapper( istDieDbVerschluesselt );
            }
            if ( typeof( T ) == typeof( IRetourenUebersichtMapper ) )
            {
               return ( T  )_ErzeugeRetourenUebersichtMapper( istDieDbVerschluesselt );
            }
            if ( typeof( T ) == typeof( IMasArtikelUebersichtMapper ) )
            {
               return ( T  )_ErzeugeMasArtikelUebersichtMapper( istDieDbVerschluesselt );
            }
            if ( typeof( T ) == typeof( ILieferantenBestellungMapper ) )
            {
               return (T) _ErzeugeLieferantenBestellungMapper( istDieDbVerschluesselt );
            }
            if ( typeof( T ) == typeof( ILieferantenBestellungDetailsMapper ) )
            {
               return ( T ) _ErzeugeLieferantenBestellungDetailsMapper( istDieDbVerschluesselt );
            }

           // Unlike the instance overloads, an unknown type here throws instead of returning null.
           throw new NotSupportedException( typeof( T ).ToString() );
        }

        private static object _ErzeugeRetourenKundenanschreibenMapper( bool istDieDbVerschluesslt )
        {
           if ( istDieDbVerschluesslt )
           {
              return new RetourenKundenanschreibenEncMapper();
           }

           return new RetourenKundenanschreibenMapper();
        }

        private static object _ErzeugeRetourenUebersichtMapper( bool istDieDbVerschluesselt )
        {            
          // This mapper does not switch class on the flag. The flag is passed to both the filter
          // joins and the SQL builder instead.
          RetourenUebersichtMapper mapper = new RetourenUebersichtMapper( 
             new RvwUebersichtSqlErsteller( new RetListenDefinitionen(), new FilterJoinsRvwp( istDieDbVerschluesselt ), istDieDbVerschluesselt ),
             new WinWaResourcenManager() );
          return mapper;
        }

        private static object _ErzeugeMasArtikelUebersichtMapper( bool istDieDbVerschluesslt )
        {
           // Only the filter joins receive the flag. The SQL builder gets a fixed false, and the
           // list definitions start from an empty Aein array.
           MasArtikelUebersichtMapper mapper = new MasArtikelUebersichtMapper(
              new MasUebersichtSqlErsteller( new MasListenDefinitionen( new global::GlobaleDefinitionen.Einstellungenverwaltung.Aein[ 0 ] ), new FilterJoinsMasArtikelUebersicht( istDieDbVerschluesslt ), false ),
              new WinWaResourcenManager(),
              new KennzahlenBerechner() );
           return mapper;
        }

        private static object _ErzeugeLieferantenBestellungMapper( bool istDieDbVerschluesslt )
        {
           if ( ! istDieDbVerschluesslt )
           {
              return new LieferantenBestellungMapper();
           }

           return new LieferantenBestellungEncMapper();
        }

        private static object _ErzeugeLieferantenBestellungDetailsMapper( bool istDieDbVerschluesslt )
        {
           if ( !istDieDbVerschluesslt )
           {
              return new LieferantenBestellungDetailsMapper();
           }

           return new LieferantenBestellungDetailsEncMapper();
        }

        /// <summary>
        /// The setting is read as a bool with false as its fallback. Any exception is logged under
        /// the user id, or "User" when that is null, and also yields false, which selects the
        /// unencrypted mappers.
        /// </summary>
        private static bool _IstDieDbVerschluesselt( ServerParameter serverParameter, IDbZugriff dbZugriff )
        {
           try
           {
              OptiImplementation service = new OptiImplementation();
              service.InitialisiereImplementation( dbZugriff );

              return service.HoleBoolWertMitDefault( serverParameter, 5010, false );
           }
           catch ( Exception ex )
           {
              LogSchreiber.SchreibeException( ex, serverParameter.UserId ?? "User", "IPOS" );
           }

           return false;
        }
    }
}
