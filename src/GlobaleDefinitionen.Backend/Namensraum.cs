// Der Namensraum GlobaleDefinitionen.Backend: BrieSatzPruefenUndErgaenzen bindet ihn ein, ohne etwas daraus zu nutzen; darum steht hier nur der Namensraum.
namespace GlobaleDefinitionen.Backend
{
}
