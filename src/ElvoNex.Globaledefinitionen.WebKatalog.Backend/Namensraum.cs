// Der Namensraum ElvoNex.Globaledefinitionen.WebKatalog.Backend: FilialPruefer bindet ihn ein, ohne etwas daraus zu nutzen; darum steht hier nur der Namensraum.
namespace ElvoNex.Globaledefinitionen.WebKatalog.Backend
{
}
