// Der Namensraum ElvoNex.GlobaleDefinitionen.Edi: MpapImplementation und MpaPreismodulImplementation binden ihn ein, ohne etwas daraus zu nutzen; darum steht hier nur der Namensraum.
namespace ElvoNex.GlobaleDefinitionen.Edi
{
}
