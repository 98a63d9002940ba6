/*
 * Builds an AbesGG for one article variant from two filtered queries: the size entries of a size
 * run through IGrpsService and the stock rows through IAbesService. The parameterless constructor
 * wires in AbesImplementation and GrpsImplementation, and the other constructor accepts any
 * implementations of both services.
 */
using System.Collections.Generic;
using System.Linq;
using GlobaleDefinitionen;
using ElvoNex.Implementationen.Buchungen;
using Implementationen;

namespace ElvoNex.Implementationen.Artikelverwaltung.Groessengrid
{
    /// <summary>Die Bestaende einer Artikelausfuehrung (abes, alle Filialen) mit den Groessen ihres Groessengangs (grps).</summary>
    public class GGImplementation : IGGService
    {
        private readonly IAbesService _AbesService;
        private readonly IGrpsService _GrpsService;

        public GGImplementation() : this(new AbesImplementation(), new GrpsImplementation())
        {
        }

        public GGImplementation(IAbesService abesService, IGrpsService grpsService)
        {
            _AbesService = abesService;
            _GrpsService = grpsService;
        }

        /// <summary>
        /// Every filter uses Und with Gleich and includes the parameter's Mandant. A null gg
        /// becomes an empty string before filtering. Sizes are ordered by grps_pos_ref. Stock rows
        /// are ordered by abes_key_fili and then abes_pos_ref, so each abes_key_fili's rows stay
        /// together in position order.
        /// </summary>
        public AbesGG LadeAbesFuerAvw(ServerParameter parameter, int keyAgru, byte keyAaus, string gg)
        {
            return new AbesGG
            {
                Groessen = _GrpsService.HoleAlleFuerFilter(parameter, new List<Filterkriterium>
                {
                    Filterkriterium.FilterkriteriumFuer(Filtertyp.Und, Operator.Gleich, "grps_mandant", parameter.Mandant),
                    Filterkriterium.FilterkriteriumFuer(Filtertyp.Und, Operator.Gleich, "grps_gg", gg ?? string.Empty)
                }).OrderBy(x => x.grps_pos_ref).ToList(),
                Bestaende = _AbesService.HoleAlleFuerFilter(parameter, new List<Filterkriterium>
                {
                    Filterkriterium.FilterkriteriumFuer(Filtertyp.Und, Operator.Gleich, "abes_mandant", parameter.Mandant),
                    Filterkriterium.FilterkriteriumFuer(Filtertyp.Und, Operator.Gleich, "abes_key_agru", keyAgru),
                    Filterkriterium.FilterkriteriumFuer(Filtertyp.Und, Operator.Gleich, "abes_key_aaus", keyAaus)
                }).OrderBy(x => x.abes_key_fili).ThenBy(x => x.abes_pos_ref).ToList()
            };
        }
    }
}
