/*
 * FergImplementation uses the result to filter and order saved list rows. Only "NOSM" and "MPPA"
 * have definitions, and each call creates a new dictionary; any other code, null included, falls
 * to the default branch.
 */
using System.Collections.Generic;
using ElvoNex.GlobaleDefinitionen.Artikelverwaltung.Abbildungen.NOSM;
using GlobaleDefinitionen;
using GlobaleDefinitionen.Auswertung.Listen;

namespace Implementationen
{
    /// <summary>Die Spaltendefinitionen eines Listentyps (ferg_listentyp); null für einen Listentyp ohne eigene Definitionen.</summary>
    public class DefinitionenErmittler
    {
        public Dictionary<int, ListenDefinition> ErmittleDefinitionenFuer(string listentyp)
        {
            switch (listentyp)
            {
                case "NOSM":
                    return new NosmListenDefinitionen();
                case "MPPA":
                    return new MppaListenDefinitionen();
                default:
                    return null;
            }
        }
    }
}
