/*
 * Every typed getter funnels into HoleStringWertMitDefault, passing null as the default so that a
 * missing value can be told apart from a stored one before parsing. Reads use the base's filtered
 * read, so a database error looks like an unset option and yields the default. SpeichereNeueOption
 * updates the caller's row for that mandant, option number and user if one exists, and otherwise
 * inserts the given option for that user. HoleOptionenMitKeyListeFuer resolves several numbers
 * with one query and the same user-before-general precedence.
 */
using System.Collections.Generic;
using System.Linq;
using ElvoNex.Datenzugriff;
using GlobaleDefinitionen;

namespace Implementationen
{
    /// <summary>
    /// Liest Optionswerte nach Nummer fuer den Mandanten des Aufrufs: der Wert des Benutzers geht dem fuer alle
    /// (ohne Benutzer) vor. Ohne Wert gilt der Default: "", false bzw. 0, oder der uebergebene.
    /// </summary>
    public class OptiImplementation : ImplementationenBasis<Opti, IOptiMapper>, IOptiService, IImplementation<Opti>
    {
        public OptiImplementation() : base(new OptiMapper())
        {
        }

        public OptiImplementation(IOptiMapper mapper, IDbSessionFactory sessionFactory) : base(mapper, sessionFactory)
        {
        }

        public string HoleStringWert(ServerParameter serverParameter, int optionsNr)
        {
            return HoleStringWertMitDefault(serverParameter, optionsNr, string.Empty);
        }

        public string HoleStringWertMitDefault(ServerParameter serverParameter, int optionsNr, string defaultWert)
        {
            var optionen = HoleAlleFuerFilter(serverParameter, new[]
            {
                Filterkriterium.FilterkriteriumFuer(Filtertyp.Und, Operator.Gleich, "opti_mandant", serverParameter.Mandant),
                Filterkriterium.FilterkriteriumFuer(Filtertyp.Und, Operator.Gleich, "opti_option", optionsNr)
            });
            // Exact comparison: a user row must carry exactly the caller's UserId, and a general
            // row is one with a null or empty user id.
            var option = optionen.FirstOrDefault(x => x.opti_userid == serverParameter.UserId)
                         ?? optionen.FirstOrDefault(x => string.IsNullOrEmpty(x.opti_userid));
            // A value made only of spaces is not empty, so it trims to "" and is returned instead
            // of the default.
            return option == null || string.IsNullOrEmpty(option.opti_wert) ? defaultWert : option.opti_wert.Trim();
        }

        public bool HoleBoolWert(ServerParameter serverParameter, int optionsNr)
        {
            return HoleBoolWertMitDefault(serverParameter, optionsNr, false);
        }

        public bool HoleBoolWertMitDefault(ServerParameter serverParameter, int optionsNr, bool defaultWert)
        {
            var wert = HoleStringWertMitDefault(serverParameter, optionsNr, null);
            // Compared after the trim, case-insensitively for "true" and "J": " j " gives true,
            // while "0" or "nein" gives false; no value gives defaultWert.
            return wert == null ? defaultWert : wert == "1" || wert.ToLowerInvariant() == "true" || wert.ToUpperInvariant() == "J";
        }

        public int HoleIntWert(ServerParameter serverParameter, int optionsNr)
        {
            return HoleIntWertMitDefault(serverParameter, optionsNr, 0);
        }

        public int HoleIntWert(ServerParameter serverParameter, Optionen option)
        {
            // The enum value is used as the option number.
            return HoleIntWert(serverParameter, (int)option);
        }

        public FehlerObjekt SpeichereNeueOption(ServerParameter parameter, Opti option)
        {
            // A missing user id becomes "", so both the lookup and a new row use the empty user
            // id.
            var userId = parameter.UserId ?? string.Empty;
            var vorhanden = HoleAlleFuerFilter(parameter, new[]
            {
                Filterkriterium.FilterkriteriumFuer(Filtertyp.Und, Operator.Gleich, "opti_mandant", parameter.Mandant),
                Filterkriterium.FilterkriteriumFuer(Filtertyp.Und, Operator.Gleich, "opti_option", option.opti_option),
                Filterkriterium.FilterkriteriumFuer(Filtertyp.Und, Operator.Gleich, "opti_userid", userId)
            }).FirstOrDefault();
            // Only the value is copied into the found row; its other fields and its status stay as
            // loaded.
            if (vorhanden != null)
            {
                vorhanden.opti_wert = option.opti_wert;
                return Speichere(parameter, vorhanden);
            }
            // The mandant is narrowed to short for opti_mandant.
            option.opti_mandant = (short)parameter.Mandant;
            option.opti_userid = userId;
            option.Status = ElementStatus.Neu;
            return Speichere(parameter, option);
        }

        public int HoleIntWertMitDefault(ServerParameter serverParameter, int optionsNr, int defaultWert)
        {
            int wert;
            // "5" gives 5; no value (null) or text such as "abc" fails TryParse and gives
            // defaultWert.
            return int.TryParse(HoleStringWertMitDefault(serverParameter, optionsNr, null), out wert) ? wert : defaultWert;
        }

        public IList<Opti> HoleOptionenMitKeyListeFuer(ServerParameter serverParameter, string optionsKeyListe)
        {
            // Entries are trimmed and must be integers, otherwise int.Parse throws outside any
            // catch; Distinct keeps first occurrences in order, so "5,3,5" gives 5 and 3.
            var nummern = (optionsKeyListe ?? string.Empty).Split(new[] { ',' }, System.StringSplitOptions.RemoveEmptyEntries)
                .Select(x => int.Parse(x.Trim())).Distinct().ToList();
            // Null or empty input, or input made only of commas, returns an empty list without a
            // query.
            if (nummern.Count == 0)
            {
                return new List<Opti>();
            }
            var optionen = HoleAlleFuerFilter(serverParameter, new[]
            {
                Filterkriterium.FilterkriteriumFuer(Filtertyp.Und, Operator.Gleich, "opti_mandant", serverParameter.Mandant),
                Filterkriterium.FilterkriteriumFuer(Filtertyp.Und, Operator.SelectIn, "opti_option", nummern)
            });
            // One result per number, in list order; numbers with neither a user row nor a general
            // row are dropped, so the result can be shorter than the list.
            return nummern
                .Select(nr => optionen.FirstOrDefault(x => x.opti_option == nr && x.opti_userid == serverParameter.UserId)
                              ?? optionen.FirstOrDefault(x => x.opti_option == nr && string.IsNullOrEmpty(x.opti_userid)))
                .Where(x => x != null)
                .ToList();
        }
    }
}
