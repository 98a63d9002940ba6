/*
 * Computes a supplier's total discount from its active Rabf rows. Initialisiere must be called
 * first, because it is what initialises the wrapped Rabf service with database access. Each public
 * query checks the server parameter and stores it in a field. The filter builder then reads the
 * mandant from that field, and the fetch passes the stored parameter on. The fetched rows are
 * folded into one percentage.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.ServiceModel;
using System.ServiceModel.Activation;
using ElvoNex.Datenzugriff;
using ElvoNex.GlobaleDefinitionen.Artikelverwaltung.Abbildungen.Artikel;
using GlobaleDefinitionen;

namespace Implementationen
{
    
    [ServiceBehavior( IncludeExceptionDetailInFaults = true )]
    [AspNetCompatibilityRequirements( RequirementsMode = AspNetCompatibilityRequirementsMode.Allowed )]
    public class LieferantenRabattErmittler : ILieferantenRabattErmittlerService
    {
        /// <summary>
        /// Set on every public call by _PruefeServerParameter and read by the private helpers,
        /// which therefore depend on that call having happened first.
        /// </summary>
        private readonly IRabfService _RabfService;
        private ServerParameter _ServerParameter;


        /// <summary>
        /// Without an injected service, a new RabfImplementation is used, which still needs
        /// Initialisiere before queries.
        /// </summary>
        public LieferantenRabattErmittler() 
            : this(new RabfImplementation())
        {
        }

        public LieferantenRabattErmittler( IRabfService rabfService )
        {
            _RabfService = rabfService;
        }


        [OperationBehavior( Impersonation = ImpersonationOption.Allowed )]
        public void Initialisiere( IDbZugriff dbZugriff )
        {
            _RabfService.InitialisiereImplementation( dbZugriff );
        }

        [OperationBehavior( Impersonation = ImpersonationOption.Allowed )]
        public decimal ErmittleRabattFuer( ServerParameter serverParameter, int keyLief )
        {
            // This must come before the lookup, since _HoleAktiveRabatte and the filter builder
            // read the field it sets.
            _PruefeServerParameter( serverParameter );
            return _ErmittleRabattFuer( keyLief );
        }

        [OperationBehavior( Impersonation = ImpersonationOption.Allowed )]
        public LieferantenRabatt ErmittleRabattListeFuer( ServerParameter serverParameter, int keyLief )
        {
            _PruefeServerParameter( serverParameter );
            return _ErmittleRabattListeFuer( keyLief );
        }


        private LieferantenRabatt _ErmittleRabattListeFuer( int keyLief )
        {
            // An empty result still returns an object: the list is empty and GesamtRabatt is 0,
            // because the loop adds nothing.
            ObservableCollection<Rabf> aktiveRabattliste = _HoleAktiveRabatte( keyLief );
            decimal gesamtRabatt = _BerechneGesamtRabattAus( aktiveRabattliste );

            LieferantenRabatt lieferantenRabatt = new LieferantenRabatt
                                                  {
                                                      RabattListe = aktiveRabattliste,
                                                      GesamtRabatt = gesamtRabatt
                                                  };

            return lieferantenRabatt;
        }

        private decimal _ErmittleRabattFuer( int keyLief )
        {
            ObservableCollection<Rabf> aktiveRabattliste = _HoleAktiveRabatte( keyLief );
            if ( aktiveRabattliste.Any() )
            {
                return _BerechneGesamtRabattAus( aktiveRabattliste );    
            }

            return 0m;
        }



        /// <summary>
        /// Rows are applied in list order. Additive rates are added as they are, while non-additive
        /// ones apply to the remaining share, rounded to 2 places. Example: additive 10 then
        /// non-additive 20 gives 10 + round(90/100*20) = 28, whereas non-additive 20 then additive
        /// 10 gives 20 + 10 = 30.
        /// </summary>
        protected decimal _BerechneGesamtRabattAus( ObservableCollection<Rabf> rabatte )
        {
            decimal gesamtRabatt = 0;

            foreach ( Rabf rabatt in rabatte )
            {
                if ( rabatt.rabf_additiv )
                {
                    gesamtRabatt += rabatt.rabf_rabatt;
                }
                else
                {
                    gesamtRabatt += Math.Round( ( ( 100 - gesamtRabatt ) / 100 * rabatt.rabf_rabatt ), 2 );
                }
            }

            return gesamtRabatt;
        }



        private ObservableCollection<Rabf> _HoleAktiveRabatte( int keyLief )
        {
            List<Filterkriterium> filterRabf = _ErstelleFilterFuer( keyLief );
            return _RabfService.HoleAlleFuerFilter( _ServerParameter, filterRabf );
        }

        /// <summary>
        /// Selects rows of the stored mandant with type "L", active set to true and rabf_key_rabk
        /// equal to the supplier key.
        /// </summary>
        private List<Filterkriterium> _ErstelleFilterFuer( int keyLief )
        {
            List<Filterkriterium> filterkriteriums =
               new List<Filterkriterium>
               {
                   _ErstelleFilterFuer( "rabf_mandant", _ServerParameter.Mandant ),
                   _ErstelleFilterFuer( "rabf_typ", "L" ),
                   _ErstelleFilterFuer( "rabf_aktiv", true ),
                   _ErstelleFilterFuer( "rabf_key_rabk", keyLief )
               };

            return filterkriteriums;
        }

        /// <summary>
        /// Every criterion built here is a plain equality test on one column.
        /// </summary>
        private Filterkriterium _ErstelleFilterFuer( string feldname, object wert )
        {
            return new Filterkriterium
                   {
                       Filtertyp = Filtertyp.Default,
                       Operator = Operator.Gleich,
                       Tabellenfeld = feldname,
                       Wert = wert
                   };
        }

        private void _PruefeServerParameter( ServerParameter serverParameter )
        {
            // A null parameter throws ArgumentNullException. Otherwise the field is overwritten,
            // replacing the parameter of any earlier call.
            if ( serverParameter == null ) throw new ArgumentNullException( "serverParameter" );
            _ServerParameter = serverParameter;
        }
    }
}
