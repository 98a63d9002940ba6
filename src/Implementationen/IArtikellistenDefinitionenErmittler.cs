/*
 * Contract returning the article list definitions for the server parameters, keyed by int.
 */
using System.Collections.Generic;
using GlobaleDefinitionen;

namespace Implementationen
{
    public interface IArtikellistenDefinitionenErmittler
    {
        Dictionary<int, ListenDefinition> HoleArtikellistenDefinitionen(ServerParameter serverParameter);
    }
}
