// Der Namensraum ElvoNex.Backend.Basis: BrieSaisonErmittler bindet ihn ein, ohne etwas daraus zu nutzen; darum steht hier nur der Namensraum.
namespace ElvoNex.Backend.Basis
{
}
