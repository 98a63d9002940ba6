// Der Namensraum ElvoNex.Datenzugriff.Artikelverwaltung.Contracts.ADO: Standardbridge-Pruefer (HerstellerPruefer, SaisonPruefer, ...) bindet ihn ein, ohne etwas daraus zu nutzen; darum steht hier nur der Namensraum.
namespace ElvoNex.Datenzugriff.Artikelverwaltung.Contracts.ADO
{
}
