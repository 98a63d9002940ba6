/*
 * Loads Abes rows through the Abes service and turns them into print positions. One entry point
 * takes quantities from the dispo quantity, the other from the stock quantity. Both entry points
 * follow the same path: store KeyAgru, KeyAaus and the parameter in fields, build a filter list,
 * fetch rows into _Positionen, then map each row. The filter builders read the stored keys, so
 * _UebernehmeParameter must run before them. _Positionen holds the rows of the latest call and is
 * replaced on each one.
 */
using System.Collections.Generic;
using System.Linq;
using GlobaleDefinitionen;
using ElvoNex.Implementationen.Buchungen;

namespace ElvoNex.Implementationen.Artikelverwaltung.Buchungen
{
    public class BuchungDruckPositionsErmittler : IBuchungDruckPositionsErmittler
    {
        #region Member
        private readonly IAbesService _AbesService;
        private ServerParameter _Parameter;
        private System.Collections.ObjectModel.ObservableCollection<Abes> _Positionen;
        private int _KeyAgru;
        private byte _KeyAaus;
        #endregion

        #region Konstruktoren

        /// <summary>
        /// Without an argument, the constructor creates its own AbesImplementation as the service.
        /// </summary>
        public BuchungDruckPositionsErmittler() : this(new AbesImplementation())
        {
        }

        /// <summary>
        /// Lets the caller supply the service, for example a replacement that returns prepared
        /// rows.
        /// </summary>
        public BuchungDruckPositionsErmittler(IAbesService abesService)
        {
            _AbesService = abesService;
        }

        #endregion

        public IList<BuchungDruckPosition> ErmittleMengenFuerDispos(ServerParameter parameter, int keyAgru, byte keyAaus)
        {
            _UebernehmeParameter(parameter, keyAgru, keyAaus);
            // The filter is built here, after the keys were stored on the line above, so it
            // carries the current call's values.
            _ErmittlePositionenFuer(_DispoFilter());

            return _ErstellePositionenFuerDispos();
        }

        public IList<BuchungDruckPosition> ErmittleMengenFuerBestaende(ServerParameter parameter, int keyAgru, byte keyAaus)
        {
            _UebernehmeParameter(parameter, keyAgru, keyAaus);
            _ErmittlePositionenFuer(_BestaendeFilter());

            return _ErstellePositionenFuerBestaende();
        }

        #region "Implementierung"

        private void _UebernehmeParameter(ServerParameter parameter, int keyAgru, byte keyAaus)
        {
            _Parameter = parameter;
            _KeyAgru = keyAgru;
            _KeyAaus = keyAaus;
        }

        private void _ErmittlePositionenFuer(IList<Filterkriterium> filter)
        {
            // The service result replaces the rows of any earlier call.
            _Positionen = _AbesService.HoleAlleFuerFilter(_Parameter, filter);
        }

        private IList<Filterkriterium> _DispoFilter()
        {
            // All four criteria are passed together: equal KeyAgru and KeyAaus, abes_key_fili
            // above 0, and abes_m_dispo above 0.
            var filter = new List<Filterkriterium>
            {
                Filterkriterium.FilterkriteriumFuer<Abes>(Filtertyp.PrimaerAnzeigen, Operator.Gleich,
                    a => a.abes_key_agru, _KeyAgru),
                Filterkriterium.FilterkriteriumFuer<Abes>(Filtertyp.PrimaerAnzeigen, Operator.Gleich,
                    a => a.abes_key_aaus, _KeyAaus),
                Filterkriterium.FilterkriteriumFuer<Abes>(Filtertyp.PrimaerAnzeigen, Operator.GroesserAls,
                    a => a.abes_key_fili, 0),
                Filterkriterium.FilterkriteriumFuer<Abes>(Filtertyp.PrimaerAnzeigen, Operator.GroesserAls,
                    a => a.abes_m_dispo, 0)
            };

            return filter;
        }

        private IList<Filterkriterium> _BestaendeFilter()
        {
            // This differs from the dispo filter only in its last criterion, which asks for
            // abes_m_bestand above 0. A row with dispo 0 and stock 4 is requested here but not by
            // the dispo filter.
            var filter = new List<Filterkriterium>
            {
                Filterkriterium.FilterkriteriumFuer<Abes>(Filtertyp.PrimaerAnzeigen, Operator.Gleich,
                    a => a.abes_key_agru, _KeyAgru),
                Filterkriterium.FilterkriteriumFuer<Abes>(Filtertyp.PrimaerAnzeigen, Operator.Gleich,
                    a => a.abes_key_aaus, _KeyAaus),
                Filterkriterium.FilterkriteriumFuer<Abes>(Filtertyp.PrimaerAnzeigen, Operator.GroesserAls,
                    a => a.abes_key_fili, 0),
                Filterkriterium.FilterkriteriumFuer<Abes>(Filtertyp.PrimaerAnzeigen, Operator.GroesserAls,
                    a => a.abes_m_bestand, 0)
            };

            return filter;
        }

        private IList<BuchungDruckPosition> _ErstellePositionenFuerDispos()
        {
            var druckPositionen = _Positionen.Select(_ErstellePositionFuerDispos).ToList();
            return druckPositionen;
        }

        /// <summary>
        /// Copies branch and position reference, and uses the dispo quantity as Menge.
        /// </summary>
        private BuchungDruckPosition _ErstellePositionFuerDispos(Abes position)
        {
            return new BuchungDruckPosition
            {
                KeyFili = position.abes_key_fili,
                PosRef = position.abes_pos_ref,
                Menge = position.abes_m_dispo
            };
        }

        private IList<BuchungDruckPosition> _ErstellePositionenFuerBestaende()
        {
            var druckPositionen = _Positionen.Select(_ErstellePositionFuerBestaende).ToList();
            return druckPositionen;
        }

        /// <summary>
        /// Same mapping as for dispos, except that Menge comes from the stock quantity.
        /// </summary>
        private BuchungDruckPosition _ErstellePositionFuerBestaende(Abes postion)
        {
            return new BuchungDruckPosition
            {
                KeyFili = postion.abes_key_fili,
                PosRef = postion.abes_pos_ref,
                Menge = postion.abes_m_bestand
            };
        }

        #endregion
    }
}
