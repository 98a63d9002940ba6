using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using ElvoNex.Datenzugriff;
using GlobaleDefinitionen;

namespace Implementationen
{
    /// <summary>Laedt die Standardwerte (stand) des Mandanten fuer einen Filter, nur die des Benutzers (stand_editor =
    /// ServerParameter.Editor) und die fuer alle (Konstanten.DefaultEditor); mit einem Objekt fuehrt es danach die SubTasks aus,
    /// die Werte der Benutzer (hoeherer stand_editor) nach denen fuer alle.</summary>
    public class StandardwerteLaden<T> : IStandardwerteLaden<T>
    {
        private readonly IDatenMapper<Standardwert> _Mapper;

        public StandardwerteLaden() : this(new StandardwertMapper())
        {
        }

        public StandardwerteLaden(IDatenMapper<Standardwert> mapper)
        {
            _Mapper = mapper;
            // Starts empty. Without added tasks, the object overload loads values but changes
            // nothing.
            SubTasks = new List<IStandardwerteAufgabe<T>>();
        }

        public List<IStandardwerteAufgabe<T>> SubTasks { get; private set; }

        public ObservableCollection<Standardwert> LadeStandardwerte(ServerParameter parameter, IList<Filterkriterium> filterkriterien)
        {
            // The caller's criteria form one Und group, and null counts as no criteria. It is
            // combined with a SelectIn on stand_editor for the shared default editor and the
            // current user.
            var filter = new List<Filterkriterium>
            {
                new Filterkriterium { Filtertyp = Filtertyp.Und, FilterListe = (filterkriterien ?? new List<Filterkriterium>()).ToList() },
                Filterkriterium.FilterkriteriumFuer<Standardwert>(Filtertyp.Und, Operator.SelectIn, s => s.stand_editor,
                    string.Format("{0},{1}", Konstanten.DefaultEditor, parameter.Editor))
            };
            return _Mapper.HoleAlleFuerFilter(parameter, filter);
        }

        public void LadeStandardwerte(ServerParameter parameter, IList<Filterkriterium> filterkriterien, T objekt, string controlKonstante)
        {
            // Ascending stand_editor puts the shared values first. A task that writes in list
            // order, as SetzeStandardWerteInObjekt does, therefore lets the user's value win for
            // the same property.
            var standardwerte = LadeStandardwerte(parameter, filterkriterien).OrderBy(x => x.stand_editor).ToList();
            // Every task gets the same sorted list, in the order SubTasks holds them.
            foreach (var aufgabe in SubTasks)
            {
                aufgabe.Ausfuehren(parameter, objekt, standardwerte, controlKonstante);
            }
        }
    }
}
