// Der Namensraum ElvoNex.GlobaleDefinitionen.Stammdaten.Backend: FilialPruefer bindet ihn ein, ohne etwas daraus zu nutzen; darum steht hier nur der Namensraum.
namespace ElvoNex.GlobaleDefinitionen.Stammdaten.Backend
{
}
