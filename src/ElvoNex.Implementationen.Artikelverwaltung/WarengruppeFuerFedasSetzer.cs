/*
 * Looks up the product group of the caller's client whose FEDAS number equals the given one and
 * turns it into property information for an article. The parameterless constructor wires the
 * standard Wgru implementation. The other constructor accepts any IImplementation<Wgru>, for
 * example a test double.
 */
using System.Linq;
using GlobaleDefinitionen;
using Implementationen;

namespace ElvoNex.Implementationen.Artikelverwaltung
{
    /// <summary>Ermittelt die Warengruppe, die der FEDAS-Nummer zugeordnet ist (wgru_fedas).</summary>
    public class WarengruppeFuerFedasSetzer : IWarengruppeFuerFedasSetzer
    {
        private readonly IImplementation<Wgru> _WgruService;

        public WarengruppeFuerFedasSetzer() : this(new WgruImplementation())
        {
        }

        public WarengruppeFuerFedasSetzer(IImplementation<Wgru> wgruService)
        {
            _WgruService = wgruService;
        }

        public EigenschaftsInformation ErmittleWarengruppenInformationFuer(ServerParameter parameter, string fedas)
        {
            // Both criteria are joined with Und, and if several groups share the FEDAS number, the
            // first row the query returns wins.
            var wgru = _WgruService.HoleAlleFuerFilter(parameter, new[]
            {
                Filterkriterium.FilterkriteriumFuer(Filtertyp.Und, Operator.Gleich, "wgru_mandant", parameter.Mandant),
                Filterkriterium.FilterkriteriumFuer(Filtertyp.Und, Operator.Gleich, "wgru_fedas", fedas)
            }).FirstOrDefault();
            // No match yields null rather than an empty entry, so callers must check the result
            // before use.
            return wgru == null ? null : new EigenschaftsInformation
            {
                Artikeleigenschaft = Artikeleigenschaft.Warengruppe,
                ArtikeleigenschaftAlsByte = (byte)Artikeleigenschaft.Warengruppe,
                Wert = wgru.wgru_warengrp,
                Bezeichnung = wgru.wgru_bez
            };
        }
    }
}
