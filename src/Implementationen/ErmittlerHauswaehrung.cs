/*
 * Gets the mandant's default values from the mans service and returns their mans_hauswaer field,
 * or null when no record comes back.
 */
using GlobaleDefinitionen;

namespace Implementationen
{
    /// <summary>Die Hauswaehrung des Mandanten des Aufrufs (mans_hauswaer).</summary>
    public class ErmittlerHauswaehrung : IErmittlerHauswaehrung
    {
        private readonly IMansService _MansService;

        /// <summary>
        /// Default wiring creates a MansImplementation directly.
        /// </summary>
        public ErmittlerHauswaehrung() : this(new MansImplementation())
        {
        }

        public ErmittlerHauswaehrung(IMansService mansService)
        {
            _MansService = mansService;
        }

        public string ErmittleHauswaehrungFuer(ServerParameter parameter)
        {
            var mans = _MansService.HoleStandardwerteMitBezeichnung(parameter);
            return mans == null ? null : mans.mans_hauswaer;
        }
    }
}
