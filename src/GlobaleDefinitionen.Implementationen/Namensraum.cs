// Der Namensraum GlobaleDefinitionen.Implementationen: BriStammdatenDateiImportierer bindet ihn ein, ohne etwas daraus zu nutzen; darum steht hier nur der Namensraum.
namespace GlobaleDefinitionen.Implementationen
{
}
