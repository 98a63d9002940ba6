/*
 * Passes the list unchanged to the mapper's SpeichereListe and returns the FehlerObjekt it gives;
 * the parameterless constructor uses a StandardwertMapper, and the other accepts any
 * IDatenMapper<Standardwert>.
 */
using System.Collections.Generic;
using ElvoNex.Datenzugriff;
using GlobaleDefinitionen;

namespace Implementationen
{
    /// <summary>Speichert Standardwerte (stand): ein vorhandener Wert derselben Maske, desselben Benutzers und derselben Eigenschaft wird ersetzt.</summary>
    public class StandardwerteSpeichern<T> : IStandardwerteSpeichern<T>
    {
        private readonly IDatenMapper<Standardwert> _Mapper;

        public StandardwerteSpeichern() : this(new StandardwertMapper())
        {
        }

        public StandardwerteSpeichern(IDatenMapper<Standardwert> mapper)
        {
            _Mapper = mapper;
        }

        public FehlerObjekt SpeichereStandardwerte(ServerParameter parameter, List<Standardwert> standardwerte)
        {
            // No checks happen here, so an empty list or null reaches the mapper as it is.
            return _Mapper.SpeichereListe(parameter, standardwerte);
        }
    }
}
