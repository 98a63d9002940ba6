/*
 * Stores per dealer the directory last used for unpacking images. SpeicherePfadFuer builds a bril
 * row with dealer id, path and current time, and passes it to the base class's
 * SpeichereOderAktualisiere with a filter on bril_haendlerid.
 */
using System;
using System.Collections.Generic;
using ElvoNex.Datenzugriff;
using GlobaleDefinitionen;

namespace Implementationen
{
    /// <summary>Merkt sich je Haendler das Verzeichnis, in das zuletzt Bilder entpackt wurden.</summary>
    public class BrilImplementation : ImplementationenBasis<Bril, IBrilMapper>, IBrilService, IImplementation<Bril>
    {
        public BrilImplementation() : base(new BrilMapper())
        {
        }

        public BrilImplementation(IBrilMapper mapper, IDbSessionFactory sessionFactory) : base(mapper, sessionFactory)
        {
        }

        public FehlerObjekt SpeicherePfadFuer(int haendlerid, string pfad)
        {
            // The ServerParameter is built here and carries only the dealer id; the timestamp is
            // the server's local time.
            var bril = new Bril { bril_haendlerid = haendlerid, bril_pfad = pfad, bril_datum = DateTime.Now };
            return SpeichereOderAktualisiere(new ServerParameter { Haendlerid = haendlerid }, bril,
                Filterkriterium.FilterkriterienFuer(Filtertyp.Und, Operator.Gleich, "bril_haendlerid", haendlerid));
        }
    }
}
