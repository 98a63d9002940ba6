/*
 * Extends IBuchungsparameter with a Byte Mandant, an Int32 Aktion, an EtikettenTyp string and two
 * settable print job flags.
 */
using ElvoNex.Datenzugriff;
using System;

namespace Implementationen
{
    public interface IPmaAktionAbschlussParameter: IBuchungsparameter
    {
        Byte Mandant { get; set; }
        Int32 Aktion { get; set; }
        String EtikettenTyp { get; set; }
        Boolean DruckJobErstellen { get; set; }
        Boolean NeuerDruckJob { get; set; }
    }
}
