/*
 * Saves a whole list of Rabf records through the mapper's ErsetzeListe, either on a database
 * access the caller already holds or inside a transaction opened here from DbSession. Both paths
 * catch any exception, log it with the user id (empty when parameter is null) under "IPOS" and
 * return a FehlerObjekt carrying the exception message.
 */
using System;
using System.Collections.Generic;
using ElvoNex;
using ElvoNex.Datenzugriff;
using GlobaleDefinitionen;

namespace Implementationen
{
    /// <summary>Die freien Rabatte (rabf) der Lieferanten ("L") und Artikel ("A").</summary>
    public class RabfImplementation : ImplementationenBasis<Rabf, IRabfMapper>, IRabfService
    {
        public RabfImplementation() : base(new RabfMapper())
        {
        }

        public RabfImplementation(IRabfMapper mapper, IDbSessionFactory sessionFactory) : base(mapper, sessionFactory)
        {
        }

        public FehlerObjekt SpeichereListeInBestehenderTransaktion(ServerParameter parameter, IList<Rabf> liste, IDbZugriff dbZugriff)
        {
            try
            {
                // Keeps the caller's access in _DbZugriff, so the mapper stays bound to it after
                // this call and SpeichereListeOhneTransaktion rebinds to it afterwards.
                _DbZugriff = dbZugriff;
                Mapper.InitialisiereMapper(dbZugriff);
                return Mapper.ErsetzeListe(parameter, liste);
            }
            catch (Exception ex)
            {
                LogSchreiber.SchreibeException(ex, parameter == null ? string.Empty : parameter.UserId, "IPOS");
                return new FehlerObjekt(ex.Message);
            }
        }

        public FehlerObjekt SpeichereListeOhneTransaktion(ServerParameter parameter, IList<Rabf> liste)
        {
            try
            {
                return DbSession.FuehreInTransaktionAus(db =>
                {
                    Mapper.InitialisiereMapper(db);
                    try
                    {
                        return Mapper.ErsetzeListe(parameter, liste);
                    }
                    finally
                    {
                        // Rebinds the mapper to _DbZugriff even when ErsetzeListe throws, so later
                        // calls do not keep using the access of the finished transaction.
                        Mapper.InitialisiereMapper(_DbZugriff);
                    }
                });
            }
            catch (Exception ex)
            {
                LogSchreiber.SchreibeException(ex, parameter == null ? string.Empty : parameter.UserId, "IPOS");
                return new FehlerObjekt(ex.Message);
            }
        }
    }
}
