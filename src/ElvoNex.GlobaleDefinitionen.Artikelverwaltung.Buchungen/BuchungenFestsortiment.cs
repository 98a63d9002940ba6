using System.Collections.Generic;
using System.Runtime.Serialization;
using GlobaleDefinitionen;

namespace ElvoNex.GlobaleDefinitionen.Artikelverwaltung.Buchungen
{
    /// <summary>
    /// Ergebnis von IDispoService.BucheDispoPlusUndDispoMinus: die Fehler, die Meldungen des Dispo-minus-Abgleichs und die
    /// Auftraege, unter denen der Benutzer waehlen muss, weil ein Dispo minus nicht eindeutig zuzuordnen war.
    /// </summary>
    [DataContract]
    public class BuchungenFestsortiment
    {
        /// <summary>
        /// Callers can add without null checks. DataContractSerializer does not run this
        /// constructor, so a received instance keeps only what was sent.
        /// </summary>
        public BuchungenFestsortiment()
        {
            Fehler = new FehlerObjekt();
            Meldungen = new List<string>();
            LieferantenBestellungDetailsListe = new List<LieferantenBestellungDetails>();
        }

        [DataMember] public FehlerObjekt Fehler { get; set; }
        [DataMember] public IList<string> Meldungen { get; set; }
        [DataMember] public IList<LieferantenBestellungDetails> LieferantenBestellungDetailsListe { get; set; }
    }
}
