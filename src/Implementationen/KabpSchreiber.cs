/*
 * Saves a Kabp position through an IKabpService only if no stored record has the same key values.
 * SchreibeWennNichtVorhanden rejects null arguments, keeps them in instance fields, and then
 * queries the service with five equality filters built from the position. If that query returns
 * any row, nothing is saved and an empty FehlerObjekt comes back. Otherwise the position is marked
 * as new, its empty reason codes are turned into null, and it is saved. Because each call leaves
 * its arguments in shared fields, one instance is not suited to overlapping calls.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ElvoNex.Datenzugriff;
using GlobaleDefinitionen;

namespace Implementationen
{
    public class KabpSchreiber : IKabpSchreiber
    {
        #region Felder

        /// <summary>
        /// Does both the duplicate lookup and the save; InitialisiereImplementation only hands the
        /// database access on to it.
        /// </summary>
        private readonly IKabpService _KabpService;

        /// <summary>
        /// Set on every call to SchreibeWennNichtVorhanden and read by the private steps, so each
        /// call overwrites the previous values.
        /// </summary>
        private ServerParameter _ServerParameter;
        private Kabp _Position;

        #endregion



        #region Konstruktoren

        /// <summary>
        /// Default wiring with KabpImplementation; the other constructor lets a different
        /// IKabpService be supplied.
        /// </summary>
        public KabpSchreiber() : this(new KabpImplementation())
        {
            // nichts weiter zu tun hier
        }

        public KabpSchreiber(IKabpService kabpService)
        {
            _KabpService = kabpService;
        }

        #endregion



        #region Interface IImplementation<Kabp>

        public void InitialisiereImplementation(IDbZugriff dbZugriff)
        {
            _KabpService.InitialisiereImplementation(dbZugriff);
        }

        #endregion



        #region Interface IKabpSchreiber

        public FehlerObjekt SchreibeWennNichtVorhanden(ServerParameter serverParameter, Kabp position)
        {
            // Checked before any field is assigned, so a null argument throws and leaves the
            // stored state from the last call untouched.
            _PruefeParameter(serverParameter, position);

            _UebernehmeParameter(serverParameter, position);

            return _Schreibe();
        }

        #endregion



        #region private Methoden

        private FehlerObjekt _Schreibe()
        {
            // A duplicate gives a new, empty FehlerObjekt without saving; otherwise the result
            // comes from the service's save.
            return _IstDiePositionBereitsVorhanden() ? new FehlerObjekt() : _SpeichereDiePosition();
        }

        private void _PruefeParameter(ServerParameter serverParameter, Kabp position)
        {
            if (serverParameter == null)
            {
                throw new ArgumentNullException("serverParameter");
            }

            if (position == null)
            {
                throw new ArgumentNullException("position");
            }
        }

        private void _UebernehmeParameter(ServerParameter serverParameter, Kabp position)
        {
            _ServerParameter = serverParameter;
            _Position = position;
        }

        private bool _IstDiePositionBereitsVorhanden()
        {
            var positionen = _KabpService.HoleAlleFuerFilter(_ServerParameter, _KabpFilter());

            // A null result is treated like an empty list, meaning the position counts as not yet
            // stored.
            return positionen != null && positionen.Any();
        }

        private List<Filterkriterium> _KabpFilter()
        {
            // A stored record counts as a duplicate only if all five fields match; a record that
            // differs only in kabp_bonpos does not block the save.
            var kabpFilter = new List<Filterkriterium>
            {
                new Filterkriterium
                {
                    Filtertyp = Filtertyp.Equal,
                    Operator = Operator.Gleich,
                    Tabellenfeld = "kabp_key_fili",
                    Wert = _Position.kabp_key_fili
                },
                new Filterkriterium
                {
                    Filtertyp = Filtertyp.Equal,
                    Operator = Operator.Gleich,
                    Tabellenfeld = "kabp_kasse",
                    Wert = _Position.kabp_kasse
                },
                new Filterkriterium
                {
                    Filtertyp = Filtertyp.Equal,
                    Operator = Operator.Gleich,
                    Tabellenfeld = "kabp_key_kast",
                    Wert = _Position.kabp_key_kast
                },
                new Filterkriterium
                {
                    Filtertyp = Filtertyp.Equal,
                    Operator = Operator.Gleich,
                    Tabellenfeld = "kabp_bonnr",
                    Wert = _Position.kabp_bonnr
                },
                new Filterkriterium
                {
                    Filtertyp = Filtertyp.Equal,
                    Operator = Operator.Gleich,
                    Tabellenfeld = "kabp_bonpos",
                    Wert = _Position.kabp_bonpos
                }
            };

            return kabpFilter;
        }

        private FehlerObjekt _SpeichereDiePosition()
        {
            // This changes the caller's own object, as do the two assignments below.
            _Position.Status = ElementStatus.Neu;

            //x06_redgru ist definiert als "x06_redgru char(1) NULL". 
            //Da nun aber leerer nullender strings in Java (im Gegensatz als in .NET) nicht als "IS NULL" gewertet werden, 
            //kommt es bei leeren strings in der dortigen DB zu fragwürdigen Abfragen.
            _Position.kabp_reklgru = string.IsNullOrEmpty(_Position.kabp_reklgru) ? null : _Position.kabp_reklgru;
            // An empty string such as "" becomes null, while a value such as "A" stays unchanged.
            _Position.kabp_redgru = string.IsNullOrEmpty(_Position.kabp_redgru) ? null : _Position.kabp_redgru;

            return _KabpService.Speichere(_ServerParameter, _Position);
        }

        #endregion
    }
}
