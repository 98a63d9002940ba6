/*
 * Wraps the outcome of an operation as a FehlerObjekt plus a status. The generic form also carries
 * a payload. Instances come from static factories: Erfolg leaves Status at its default Erfolg with
 * an empty message list, and Fehlschlag sets Status Fehlschlag. UnerwarteterFehler also stamps
 * messages with FehlerNummer.UnerwarteterFehler. Fehlerhaft and Erfolgreich read only the message
 * list, while FatalFehlerhaft also looks at Status, so the two checks can disagree.
 */
using System;
using System.Runtime.Serialization;

namespace GlobaleDefinitionen
{
    /// <summary>Ausgang eines Vorgangs: erfolgreich oder mit Fehlern.</summary>
    [DataContract]
    public class Ergebnis
    {
        public Ergebnis()
        {
            // Starting with an empty FehlerObjekt keeps Fehler non-null on freshly built
            // instances, so callers can add messages without a null check.
            Fehler = new FehlerObjekt();
        }

        [DataMember] public FehlerObjekt Fehler { get; set; }

        /// <summary>Erfolg, Fehlschlag (erwarteter Fehler) oder Fehler (unerwartet, z. B. eine Ausnahme).</summary>
        [DataMember] public ErgebnisStatusEnum Status { get; set; }

        /// <summary>Ein unerwarteter Fehler: Status Fehler oder eine Meldung mit FehlerNummer.UnerwarteterFehler.</summary>
        public bool FatalFehlerhaft()
        {
            // Either condition alone is enough: a result from
            // Ergebnis<T>.UnerwarteterFehler(FehlerObjekt) keeps Status Fehlschlag but is still
            // fatal through its message numbers.
            return Status == ErgebnisStatusEnum.Fehler
                   || (Fehler != null && Fehler.Fehlermeldungen != null && Fehler.Fehlermeldungen.Exists(x => x.Nummer == FehlerNummer.UnerwarteterFehler));
        }

        public bool Erfolgreich()
        {
            return !Fehlerhaft();
        }

        public bool Fehlerhaft()
        {
            // Status is not consulted. Fehlschlag((FehlerObjekt)null) yields Status Fehlschlag
            // with an empty list, so this returns false, while Erfolg(inhalt, hinweise) with one
            // hint returns true.
            return Fehler != null && Fehler.HatFehler();
        }

        public bool HatFehler()
        {
            return Fehlerhaft();
        }

        /// <summary>Ob ein unerwarteter Fehler darunter ist.</summary>
        public override string ToString()
        {
            // Returns the messages joined by FehlerObjekt.ToString, or an empty string when Fehler
            // is null.
            return Fehler == null ? string.Empty : Fehler.ToString();
        }

        public static Ergebnis Erfolg()
        {
            return new Ergebnis();
        }

        public static Ergebnis Fehlschlag(FehlerObjekt fehler)
        {
            // A null fehler becomes an empty FehlerObjekt rather than staying null.
            return new Ergebnis { Fehler = fehler ?? new FehlerObjekt(), Status = ErgebnisStatusEnum.Fehlschlag };
        }

        public static Ergebnis Fehlschlag(string fehlermeldung, string details = null)
        {
            return Fehlschlag(new FehlerObjekt(fehlermeldung, details));
        }

        public static Ergebnis Fehlschlag(Exception exception)
        {
            // The message goes to Fehlermeldung and the full exception text, stack trace included,
            // to Details; exception must not be null.
            return Fehlschlag(exception.Message, exception.ToString());
        }

        public static Ergebnis UnerwarteterFehler(string fehlermeldung)
        {
            var ergebnis = Fehlschlag(new FehlerObjekt(fehlermeldung, null, FehlerNummer.UnerwarteterFehler));
            // Fehlschlag has just set Status Fehlschlag; overwriting it makes FatalFehlerhaft true
            // through Status as well as through the message number.
            ergebnis.Status = ErgebnisStatusEnum.Fehler;
            return ergebnis;
        }

    }

    /// <summary>Ausgang eines Vorgangs mit seinem Inhalt.</summary>
    [DataContract]
    public class Ergebnis<T> : Ergebnis
    {
        [DataMember] public T Inhalt { get; set; }

        public static Ergebnis<T> Erfolg(T inhalt)
        {
            return new Ergebnis<T> { Inhalt = inhalt };
        }

        /// <summary>Erfolg mit Hinweisen, die der Vorgang gesammelt hat.</summary>
        public static Ergebnis<T> Erfolg(T inhalt, FehlerObjekt hinweise)
        {
            return new Ergebnis<T> { Inhalt = inhalt, Fehler = hinweise ?? new FehlerObjekt() };
        }

        public static new Ergebnis<T> Fehlschlag(FehlerObjekt fehler)
        {
            return Fehlschlag(fehler, default(T));
        }

        public static Ergebnis<T> Fehlschlag(FehlerObjekt fehler, T inhalt)
        {
            return new Ergebnis<T> { Fehler = fehler ?? new FehlerObjekt(), Inhalt = inhalt, Status = ErgebnisStatusEnum.Fehlschlag };
        }

        /// <summary>Eine Meldung und der Inhalt, den der Vorgang trotzdem liefert (Ergebnis&lt;string&gt;.Fehlschlag(meldung, platzhalter)).</summary>
        public static Ergebnis<T> Fehlschlag(string fehlermeldung, T inhalt = default(T))
        {
            return Fehlschlag(new FehlerObjekt(fehlermeldung), inhalt);
        }

        public static new Ergebnis<T> Fehlschlag(Exception exception)
        {
            return Fehlschlag(new FehlerObjekt(exception.Message, exception.ToString()));
        }

        public static new Ergebnis<T> UnerwarteterFehler(string fehlermeldung)
        {
            var ergebnis = Fehlschlag(new FehlerObjekt(fehlermeldung, null, FehlerNummer.UnerwarteterFehler));
            ergebnis.Status = ErgebnisStatusEnum.Fehler;
            return ergebnis;
        }

        public static Ergebnis<T> UnerwarteterFehler(FehlerObjekt fehler)
        {
            // Changes the caller's FehlerObjekt in place, so fehler and its list must not be null.
            // Status stays Fehlschlag; the numbers alone make the result fatal.
            fehler.Fehlermeldungen.ForEach(x => x.Nummer = FehlerNummer.UnerwarteterFehler);
            return Fehlschlag(fehler);
        }
    }
}
