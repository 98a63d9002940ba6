/*
 * Extends IBuchungsparameter with a Byte Mandant and an Int32 Aktion.
 */
using ElvoNex.Datenzugriff;
using System;

namespace Implementationen
{
    public interface IPmaAktionSpeichernParameter: IBuchungsparameter
    {
        Byte Mandant { get; set; }
        Int32 Aktion { get; set; }
    }
}
