/*
 * Extends IFilterWandler with one settable AbesStatement string.
 */
using ElvoNex.Datenzugriff;
using System;

namespace Implementationen
{
    public interface IPmaFilterWandler : IFilterWandler
    {
        String AbesStatement { get; set; }
    }
}
