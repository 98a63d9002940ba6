// Der Namensraum Datenzugriff: BriStammdatenDateiImportierer bindet ihn ein, ohne etwas daraus zu nutzen; darum steht hier nur der Namensraum.
namespace Datenzugriff
{
}
