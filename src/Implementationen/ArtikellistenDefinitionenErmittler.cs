/*
 * Turns a fixed table of article columns into list definitions keyed from 101 upward, building a
 * new dictionary on each call.
 */
using System.Collections.Generic;
using GlobaleDefinitionen;

namespace Implementationen
{
    /// <summary>Die Artikelspalten, die jede Artikelliste neben ihren eigenen zeigen kann (Listenreferenz ab 101).</summary>
    public class ArtikellistenDefinitionenErmittler : IArtikellistenDefinitionenErmittler
    {
        /// <summary>
        /// Each entry holds the field name, resource key and display type in that order; an entry's
        /// position fixes its key, so inserting a column renumbers every column after it.
        /// </summary>
        private static readonly string[][] _Artikelspalten =
        {
            new[] { "agru_anr", "ArtikelNr", "Artikelnummer" }, new[] { "agru_bez", "Bezeichnung", "Text" },
            new[] { "agru_warengrp", "Warengruppe", "Text" }, new[] { "agru_limod", "Lieferantenmodell", "Text" },
            new[] { "aaus_farbe", "Farbe", "Text" }, new[] { "trmk_trademark", "Handelsmarke", "Text" }, new[] { "sais_bez", "Saison", "Text" }
        };

        public Dictionary<int, ListenDefinition> HoleArtikellistenDefinitionen(ServerParameter serverParameter)
        {
            var definitionen = new Dictionary<int, ListenDefinition>();
            for (var i = 0; i < _Artikelspalten.Length; i++)
            {
                // E.g. agru_anr at index 0 gets 101 and sais_bez at index 6 gets 107.
                definitionen.Add(101 + i, new ListenDefinition { Feldname = _Artikelspalten[i][0], ResourceKey = _Artikelspalten[i][1], Anzeigetyp = _Artikelspalten[i][2] });
            }
            return definitionen;
        }
    }
}
