using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace GlobaleDefinitionen
{
    /// <summary>Die Einkaufskonditionen (akek).</summary>
    public interface IAkekService : IImplementation<Akek>
    {
        /// <summary>Die Konditionen des Lieferanten, die fuer Artikel, Bestellung, Saison, ... gelten, und die Zusatzrabatte daraus.</summary>
        ErweiterteRabattParameter HoleRabattkalkulationFuer(ServerParameter parameter, KonditionFilterParameter filterParameter);

        /// <summary>Die Konditionen der Zuordnungen (akez), je mit KeyAkez = den Zuordnungen der Liste, zu denen sie gehoert.</summary>
        List<Akek> HoleFuerZuordnungen(ServerParameter parameter, IList<int> keyAkezListe);

        /// <summary>Die Konditionen fuer einen Filter (nicht geloeschte), sortiert nach akek_lfdnr.</summary>
        ObservableCollection<Akek> HoleLieferantenKonditionen(ServerParameter parameter, IList<Filterkriterium> filterkriterien);

        /// <summary>Speichert Auftrags- (raba 1) und Artikelrabatt (raba 2) einer Bestellung des Lieferanten.</summary>
        FehlerObjekt SpeichereZusatzrabatte(ServerParameter parameter, int keyLief, int keyAgru, int bestellNr, ErweiterteZusatzrabatte zusatzrabatte);

        /// <summary>Speichert neue, geaenderte und geloeschte Konditionen; gibt die gueltigen (mit Schluessel) zurueck.</summary>
        List<Akek> SpeichereKonditionen(ServerParameter parameter, List<Akek> konditionen);

        /// <summary>Wie SpeichereKonditionen; geaenderte Auftrags-/Artikelrabatte (raba 1, 2) werden als neue Konditionen angelegt.</summary>
        List<Akek> SpeichereKonditionenVonAuftragsbearbeitung(ServerParameter parameter, List<Akek> konditionen);

        /// <summary>Legt alle Konditionen als neue an; gibt sie mit Schluessel zurueck.</summary>
        List<Akek> SpeichereNeueKonditionen(ServerParameter parameter, List<Akek> konditionen);
    }
}
