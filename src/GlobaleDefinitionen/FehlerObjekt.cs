/*
 * Collects the error messages of an operation as a list of Fehler. Ergebnis treats the object as
 * failed as soon as the list has an entry. Messages arrive through the constructors, the implicit
 * conversion from string, and Add and AddRange. The object can be rendered two ways: Anzeigetext
 * for users shows messages only, and ToString adds details.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;

namespace GlobaleDefinitionen
{
    /// <summary>Die Fehler eines Vorgangs; leer heisst: alles gut gegangen.</summary>
    [DataContract]
    public class FehlerObjekt
    {
        /// <summary>Eine Meldung, wo ein FehlerObjekt erwartet wird (etwa Ergebnis&lt;T&gt;.Fehlschlag(meldung, inhalt)).</summary>
        public static implicit operator FehlerObjekt(string fehlermeldung)
        {
            // Lets a plain string stand wherever a FehlerObjekt is expected; even a null or empty
            // string produces one entry, so HatFehler becomes true.
            return new FehlerObjekt(fehlermeldung);
        }

        public FehlerObjekt()
        {
            Fehlermeldungen = new List<Fehler>();
        }

        public FehlerObjekt(FehlerNummer nummer) : this()
        {
            // Kein adds nothing, so an object built with Kein stays empty; any other number adds
            // one entry whose text is the enum member name.
            if (nummer != FehlerNummer.Kein)
            {
                Fehlermeldungen.Add(new Fehler { Fehlermeldung = nummer.ToString(), Nummer = nummer });
            }
        }

        public FehlerObjekt(string fehlermeldung, string details = null, FehlerNummer nummer = FehlerNummer.Kein) : this()
        {
            // Always adds exactly one entry, whatever the message text.
            Add(fehlermeldung, details, nummer);
        }

        public FehlerObjekt(IEnumerable<Fehler> fehler) : this()
        {
            Fehlermeldungen.AddRange(fehler);
        }

        [DataMember] public List<Fehler> Fehlermeldungen { get; set; }

        /// <summary>Der Schluessel des Datensatzes, den der Vorgang eingefuegt hat.</summary>
        [DataMember] public string EingefuegterSchluessel { get; set; }

        public bool HatFehler()
        {
            // The null check covers a list that was replaced through the public setter.
            return Fehlermeldungen != null && Fehlermeldungen.Count > 0;
        }

        public void Add(Fehler fehler)
        {
            Fehlermeldungen.Add(fehler);
        }

        public void Add(string fehlermeldung, string details = null, FehlerNummer nummer = FehlerNummer.Kein)
        {
            Fehlermeldungen.Add(new Fehler { Fehlermeldung = fehlermeldung, Details = details, Nummer = nummer });
        }

        public void AddRange(FehlerObjekt fehlerObjekt)
        {
            // A null argument or a null list is ignored instead of throwing.
            if (fehlerObjekt != null && fehlerObjekt.Fehlermeldungen != null)
            {
                Fehlermeldungen.AddRange(fehlerObjekt.Fehlermeldungen);
            }
        }

        /// <summary>Die Meldungen zum Anzeigen, eine je Zeile.</summary>
        public string Anzeigetext()
        {
            // Uses only Fehlermeldung and the platform line break; details are left out.
            return string.Join(Environment.NewLine, Fehlermeldungen.Select(x => x.Fehlermeldung));
        }

        public override string ToString()
        {
            // Joins with "\n" and uses Fehler.ToString, so details are included.
            return string.Join("\n", Fehlermeldungen.Select(x => x.ToString()));
        }
    }
}
