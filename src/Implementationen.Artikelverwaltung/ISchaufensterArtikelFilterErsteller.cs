/*
 * Declares a read-only Shop property and a method building Filterkriterium lists from server
 * parameters, a shopArt string and an integer schaufensterFilter.
 */
using ElvoNex.GlobaleDefinitionen.Artikelverwaltung;
using GlobaleDefinitionen;
using System;
using System.Collections.Generic;

namespace Implementationen.Artikelverwaltung
{
    public interface ISchaufensterArtikelFilterErsteller
    {
        Shop Shop { get; }
        IList<Filterkriterium> ErstelleExportArtikelFilterFuer(ServerParameter serverParameter, String shopArt, Int32 schaufensterFilter);
    }
}
