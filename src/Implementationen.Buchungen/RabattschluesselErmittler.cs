/*
 * Saves discount calculation positions for an article group through a discount saver. When a
 * database access was set beforehand, saving joins that existing transaction; otherwise the saver
 * runs on its own. A null or empty list returns a fresh FehlerObjekt without saving.
 */
using System.Collections.Generic;
using System.Linq;
using ElvoNex.Datenzugriff;
using ElvoNex.Implementationen.Buchungen;
using GlobaleDefinitionen;

namespace Implementationen.Buchungen
{
    public class RabattschluesselErmittler : IRabattschluesselErmittler
    {
        private readonly IAvwRabattSpeicherer _AvwRabattSpeicherer;
        /// <summary>
        /// Stays set for all later calls once initialised; null means saving without an existing
        /// transaction.
        /// </summary>
        private IDbZugriff _DbZugriff;
        private ServerParameter _ServerParameter;
        private int _KeyAgru;
        private IList<RabattKalkulationPosition> _Rabatte;

        public RabattschluesselErmittler()
            : this(new AvwRabattSpeicherer())
        {
        }

        public RabattschluesselErmittler(IAvwRabattSpeicherer avwRabattSpeicherer)
        {
            _AvwRabattSpeicherer = avwRabattSpeicherer;
        }

        public void InitialisiereRabattschluesselErmittler(IDbZugriff dbZugriff)
        {
            _DbZugriff = dbZugriff;
        }

        public FehlerObjekt ErmittleRabattschluesselFuer(ServerParameter parameter, int keyAgru, IList<RabattKalkulationPosition> rabatte)
        {
            _UebernehmeParameter(parameter, keyAgru, rabatte);
            // Parameters are stored even when the list is invalid and nothing is saved.
            return !_SindRabatteGueltig(rabatte) ? new FehlerObjekt() : _SpeichereRabatte();
        }

        private void _UebernehmeParameter(ServerParameter parameter, int keyAgru, IList<RabattKalkulationPosition> rabatte)
        {
            _ServerParameter = parameter;
            _KeyAgru = keyAgru;
            _Rabatte = rabatte;
        }

        private bool _SindRabatteGueltig(IEnumerable<RabattKalkulationPosition> rabatte)
        {
            return rabatte != null && rabatte.Any();
        }

        private FehlerObjekt _SpeichereRabatte()
        {
            // The choice depends only on whether InitialisiereRabattschluesselErmittler was given
            // a non-null access.
            if(_DbZugriff != null)
            {
                return _AvwRabattSpeicherer.SpeichereInBestehenderTransaktion(_ServerParameter, _KeyAgru, _Rabatte, _DbZugriff);
            }
            return _AvwRabattSpeicherer.Speichere(_ServerParameter, _KeyAgru, _Rabatte);
        }
    }
}
