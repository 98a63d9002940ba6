// Der Namensraum Implementationen.Druck: BriStammdatenDateiImportierer bindet ihn ein, ohne etwas daraus zu nutzen; darum steht hier nur der Namensraum.
namespace Implementationen.Druck
{
}
