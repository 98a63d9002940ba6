// Der Namensraum ElvoNex.Tools.Resourcen: FilialPruefer bindet ihn ein, ohne etwas daraus zu nutzen; darum steht hier nur der Namensraum.
namespace ElvoNex.Tools.Resourcen
{
}
