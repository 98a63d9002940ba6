// Der Namensraum ElvoNex.Datenzugriff.Artikelverwaltung.Auftragsbearbeitung: AnbPositionAktualisierer bindet ihn ein, ohne etwas daraus zu nutzen; darum steht hier nur der Namensraum.
namespace ElvoNex.Datenzugriff.Artikelverwaltung.Auftragsbearbeitung
{
}
