/*
 * Holds one order-confirmation position together with its per-size entries. Menge, WeMenge,
 * DesAdvMenge and Offen are totals derived from Groessen by BerechneSummen, so any change to the
 * size list must be followed by that call. AktualisiereAus makes that call itself after adopting a
 * reloaded position. No property setter raises PropertyChanged; bindings only refresh when a
 * caller invokes OnPropertyChanged.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Linq.Expressions;
using System.Runtime.Serialization;

namespace GlobaleDefinitionen
{
    /// <summary>
    /// Eine Position einer Auftragsbestaetigung (ANB) mit ihren Groessen.
    /// </summary>
    [DataContract]
    public class AnbPosition : AbbildungBasis, INotifyPropertyChanged
    {
        public AnbPosition()
        {
            // The empty list lets BerechneSummen run on a freshly built position.
            // DataContractSerializer does not run this constructor, so Groessen can be null after
            // deserialization if the list is absent.
            Groessen = new List<AnbPositionGroesse>();
        }

        [DataMember] public int BestellNr { get; set; }
        [DataMember] public short LfdNr { get; set; }
        [DataMember] public int KeyAgru { get; set; }
        [DataMember] public byte KeyAaus { get; set; }
        [DataMember] public int KeyFili { get; set; }
        [DataMember] public int KeyLief { get; set; }
        [DataMember] public string Waehrung { get; set; }
        [DataMember] public List<AnbPositionGroesse> Groessen { get; set; }
        [DataMember] public int KeyWkop { get; set; }
        [DataMember] public short KeyWpar { get; set; }
        [DataMember] public int Menge { get; set; }
        [DataMember] public int Offen { get; set; }
        [DataMember] public int DesAdvMenge { get; set; }
        [DataMember] public int DesAdvStatus { get; set; }
        [DataMember] public string Lieferscheinnummer { get; set; }
        [DataMember] public DateTime? RechnungsDatum { get; set; }
        [DataMember] public string PositionsId { get; set; }
        [DataMember] public bool KundenbestellungZuGeordnet { get; set; }

        /// <summary>Ob fuer die Position eine Lieferavis (DESADV) vorliegt.</summary>
        public bool HatDesAdv()
        {
            // Any positive advice quantity counts as an advice; zero or a negative value means
            // none.
            return DesAdvMenge > 0;
        }
        [DataMember] public string Beig { get; set; }
        [DataMember] public bool Ausgewaehlt { get; set; }
        [DataMember] public int KeyWpag { get; set; }
        [DataMember] public int WeMenge { get; set; }
        [DataMember] public bool Verteilt { get; set; }
        [DataMember] public int? KeyVert { get; set; }
        [DataMember] public string Artikelnummer { get; set; }
        [DataMember] public string EigeneAuftragsnummer { get; set; }
        [DataMember] public DateTime? Wareneingangsdatum { get; set; }
        [DataMember] public string Versandnummer { get; set; }
        [DataMember] public string Referenznummer { get; set; }
        [DataMember] public string Paketnummer { get; set; }
        [DataMember] public int KeyDlst { get; set; }
        [DataMember] public string SortimentGd { get; set; }
        [DataMember] public string SortimentDesAdv { get; set; }
        [DataMember] public string KundenAnzeigeText { get; set; }

        public event PropertyChangedEventHandler PropertyChanged;

        public void OnPropertyChanged<T>(Expression<Func<T>> eigenschaft)
        {
            // The lambda must be a plain member access such as () => Menge. Any other body makes
            // the cast throw InvalidCastException. Nothing is raised when no handler is attached.
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(((MemberExpression)eigenschaft.Body).Member.Name));
        }

        /// <summary>Menge, Wareneingangs-, Lieferavis- und offene Menge der Position sind die Summen ihrer Groessen.</summary>
        public void BerechneSummen()
        {
            // Example: sizes with Menge 2, 3 and 5 give Menge 10. An empty list gives 0 for all
            // four totals.
            Menge = Groessen.Sum(g => g.Menge);
            WeMenge = Groessen.Sum(g => g.WeMenge);
            DesAdvMenge = Groessen.Sum(g => g.DesAdvMenge);
            Offen = Groessen.Sum(g => g.Offen);
        }

        /// <summary>Uebernimmt die neu geladenen Mengen, Groessen und Wareneingangsdaten einer Position.</summary>
        public void AktualisiereAus(AnbPosition position)
        {
            // The list is taken over by reference, so both positions share the same size list
            // afterwards.
            Groessen = position.Groessen;
            KeyWkop = position.KeyWkop;
            KeyWpar = position.KeyWpar;
            KeyWpag = position.KeyWpag;
            Verteilt = position.Verteilt;
            DesAdvStatus = position.DesAdvStatus;
            Wareneingangsdatum = position.Wareneingangsdatum;
            // Recomputing keeps the four totals in line with the adopted sizes. Fields not copied
            // here, such as BestellNr or Ausgewaehlt, keep their old values.
            BerechneSummen();
        }
    }
}
