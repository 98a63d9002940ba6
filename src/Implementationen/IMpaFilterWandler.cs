/*
 * Extends IFilterWandler with two settable statement strings, AbesStatement and AmplStatement.
 */
using ElvoNex.Datenzugriff;
using System;

namespace Implementationen
{
    public interface IMpaFilterWandler: IFilterWandler
    {
        String AbesStatement { get; set; }
        String AmplStatement { get; set; }
    }
}
