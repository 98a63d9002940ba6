/*
 * Builds a file name String from server parameters alone.
 */
using System;
using GlobaleDefinitionen;

namespace Implementationen
{
    public interface ITrfsExportDateinamenErsteller
    {
        String Erstelle(ServerParameter serverParameter);
    }
}
