/*
 * Stores text values keyed by mandant, formular and bezeichnung. Both public methods build the
 * same three-part filter with _Filter, so LadeMakroEintrag reads back the value that
 * AktualisiereMakroEintrag wrote. They call the mapper directly instead of going through the base
 * wrappers.
 */
using System.Collections.Generic;
using System.Linq;
using ElvoNex.Datenzugriff;
using GlobaleDefinitionen;

namespace Implementationen
{
    /// <summary>Gespeicherte Einstellungen (makro) des Mandanten nach Formular und Bezeichnung; Fehler gehen an den Aufrufer.</summary>
    public class MakroImplementation : ImplementationenBasis<Makro, IMakroMapper>, IMakroService
    {
        public MakroImplementation() : base(new MakroMapper())
        {
        }

        public MakroImplementation(IMakroMapper mapper, IDbSessionFactory sessionFactory) : base(mapper, sessionFactory)
        {
        }

        public string LadeMakroEintrag(ServerParameter serverParameter, string formular, string bezeichnung)
        {
            // With several matching rows, the first one returned is used; no matching row gives an
            // empty string rather than null.
            var eintrag = Mapper.HoleAlleFuerFilter(serverParameter, _Filter(serverParameter, formular, bezeichnung)).FirstOrDefault();
            return eintrag == null ? string.Empty : eintrag.makro_wert;
        }

        public void AktualisiereMakroEintrag(ServerParameter serverParameter, string formular, string bezeichnung, string wert)
        {
            var eintrag = new Makro { makro_mandant = serverParameter.Mandant, makro_formular = formular, makro_bezeichnung = bezeichnung, makro_wert = wert };
            // The new entry carries the same three key values as the filter, with the caller's
            // mandant.
            Mapper.SpeichereOderAktualisiere(serverParameter, eintrag, _Filter(serverParameter, formular, bezeichnung));
        }

        /// <summary>
        /// Every condition is an Und equality, so all three must match.
        /// </summary>
        private static List<Filterkriterium> _Filter(ServerParameter serverParameter, string formular, string bezeichnung)
        {
            return new List<Filterkriterium>
            {
                Filterkriterium.FilterkriteriumFuer(Filtertyp.Und, Operator.Gleich, "makro_mandant", serverParameter.Mandant),
                Filterkriterium.FilterkriteriumFuer(Filtertyp.Und, Operator.Gleich, "makro_formular", formular),
                Filterkriterium.FilterkriteriumFuer(Filtertyp.Und, Operator.Gleich, "makro_bezeichnung", bezeichnung)
            };
        }
    }
}
