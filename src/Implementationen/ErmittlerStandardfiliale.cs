/*
 * Finds the default branch for documents. It loads the standard values whose stand_control is
 * "BelegControl" and whose stand_bez is "blgk_key_fili", takes the one with the greatest
 * stand_editor, parses its stand_wert as a branch key, and returns the first branch with that key.
 * It returns null when no standard value or no branch matches.
 */
using System.Collections.Generic;
using System.Linq;
using ElvoNex.Datenzugriff;
using GlobaleDefinitionen;

// ReSharper disable once CheckNamespace
namespace Implementationen
{
    // Die Standardfiliale wird verwendet, falls bei der Belegerzeugung (Kundenbestellung, Kundenauftrag)
    // keine Filiale vorbelegt wurde.
    public class ErmittlerStandardfiliale : IErmittlerStandardfiliale
    {
        private readonly IStandardwerteLaden<Standardwert> _StandardwerteLaden;
        private readonly IFiliService _FiliService;

        public ErmittlerStandardfiliale()
            : this(Fabriken.KundenbestellungFabrik().Erzeuge<IStandardwerteLaden<Standardwert>>(), new FiliImplementation())
        {
        }

        public ErmittlerStandardfiliale(IStandardwerteLaden<Standardwert> standartwerteLaden, IFiliService filiService)
        {
            _StandardwerteLaden = standartwerteLaden;
            _FiliService = filiService;
        }

        public Fili HoleStandardfilialeFuerBelege(ServerParameter parameter)
        {
            var standardwerte = _StandardwerteLaden.LadeStandardwerte(parameter, _ErstelleFilterFuerStandardfilale());
            // No configured standard value means no default branch; callers must handle null.
            if (standardwerte == null || standardwerte.Count == 0)
            {
                return null;
            }

            // When several entries match, the one with the greatest stand_editor wins.
            var standardwert = standardwerte.OrderByDescending(x => x.stand_editor).FirstOrDefault();
            return standardwert != null ? _ErmittleFilialeFuer(parameter, standardwert) : null;
        }

        private Fili _ErmittleFilialeFuer(ServerParameter parameter, Standardwert standardwert)
        {
            var filterKriterien = ErstelleFilterFuerFilialeAus(standardwert);
            return _FiliService.HoleAlleFuerFilter(parameter, filterKriterien).FirstOrDefault();
        }

        private IList<Filterkriterium> ErstelleFilterFuerFilialeAus(Standardwert standardwert)
        {
            int keyFilali;
            // The TryParse result is ignored: "12" gives key 12, but a non-numeric value such as
            // "abc" leaves 0, so branch key 0 is searched.
            int.TryParse(standardwert.stand_wert, out keyFilali);

            return new List<Filterkriterium>
                {
                    new Filterkriterium
                        {
                            Filtertyp = Filtertyp.Alle,
                            Operator = Operator.Gleich,
                            Tabellenfeld = "fili_key_fili",
                            Wert = keyFilali
                        }
                };
        }

        private List<Filterkriterium> _ErstelleFilterFuerStandardfilale()
        {
            return new List<Filterkriterium>
                {
                    new Filterkriterium
                        {
                            // Two equality criteria, one on the control name and one on the field
                            // name.
                            Filtertyp = Filtertyp.Alle,
                            Operator = Operator.Gleich,
                            Tabellenfeld = "stand_control",
                            Wert = "BelegControl"
                        },
                        new Filterkriterium
                        {
                            Filtertyp = Filtertyp.Alle,
                            Operator = Operator.Gleich,
                            Tabellenfeld= "stand_bez",
                            Wert= "blgk_key_fili"
                        }
                };
        }
    }
}
