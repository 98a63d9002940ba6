/*
 * Both enums use explicit values with gaps, such as Ok = 9 and Mde = 6, so members keep their
 * numbers when reordered.
 */
namespace Implementationen
{
    public enum InbWandelStatus
    {
        Unbearbeitet = 0,
        ZerlegeFehler = 1,
        ZuordnungsFehler = 2,
        Ok = 9
    }
    public enum InbImportTyp
    {
        Ipos = 1,
        Aca = 2,
        Mde = 6
    }
}
