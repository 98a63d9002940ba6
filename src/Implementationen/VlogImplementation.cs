using System;
using System.Collections.Generic;
using ElvoNex.Datenzugriff;
using GlobaleDefinitionen.Extensions;
using ElvoNex.GlobaleDefinitionen.Kasse.Backend.Exceptions;
using GlobaleDefinitionen;

namespace Implementationen
{
    /// <summary>
    /// Implementiert <see cref="IVlogService"/>.
    /// </summary>
    public class VlogImplementation : ImplementationenBasis<Vlog, ElvoNex.Datenzugriff.IVlogMapper>, IVlogService
    {
        /// <summary>
        /// Erzeugt einen neuen <see cref="VlogImplementation"/>
        /// </summary>
        public VlogImplementation()
            : base(new VlogMapper())
        {
        }

        /// <summary>
        /// Erzeugt einen <see cref="VlogImplementation"/>.
        /// Diese Überladung ist für Unit Tests gedacht, bei denen der <see cref="IDbSessionFactory"/> gemockt wird.
        /// </summary>
        /// <param name="mapper">Legt den <see cref="IVlogMapper"/> fest, der verwendet wird.</param>
        public VlogImplementation(IVlogMapper mapper)
            : base(mapper)
        {
        }

        /// <summary>
        /// Erzeugt einen <see cref="VlogImplementation"/>.
        /// Diese Überladung ist für den Unit Test gedacht.
        /// </summary>
        /// <param name="mapper">Legt den <see cref="IVlogMapper"/> fest, der verwendet wird.</param>
        /// <param name="sessionFactory">Legt die <see cref="IDbSessionFactory"/> fest, die verwendet wird.</param>
        public VlogImplementation(IVlogMapper mapper, IDbSessionFactory sessionFactory)
            : base(mapper, sessionFactory)
        {
        }

        /// <summary>
        /// Protokolliert die Verteilung für die Bestellpositionen im Vlog
        /// </summary>
        /// <param name="serverParameter">ServerParameter</param>
        /// <param name="bestellpositionsListe">Liste von der Stringkombination aus vom BPAG und Artikel</param>
        /// <param name="verteilung">Der Schlüssel für die Verteilung</param>
        /// <returns>Gibt einen <see cref="FehlerObjekt"/> zurück.</returns>
        public FehlerObjekt ProtokolliereFuerDispo(ServerParameter serverParameter, IList<BpagParameter> bestellpositionsListe, int verteilung)
        {
            // If the list has no elements, the mapper is not called and an empty FehlerObjekt is
            // returned.
            if (!bestellpositionsListe.HatElemente())
            {
                return new FehlerObjekt();
            }

            return _ProtokolliereFuerDispo(serverParameter, bestellpositionsListe, verteilung);
        }

        /// <summary>
        /// Protokolliert die Verteilung für die Bestellpositionen im Vlog
        /// </summary>
        /// <param name="serverParameter">Serverparameter</param>
        /// <param name="bestellpositionsListe">Liste von der Stringkombination aus vom BPAG und Artikel</param>
        /// <param name="keyVert">Der Schlüssel für die Verteilung</param>
        /// <returns>Gibt einen <see cref="FehlerObjekt"/> zurück.</returns>
        private FehlerObjekt _ProtokolliereFuerDispo(ServerParameter serverParameter, IList<BpagParameter> bestellpositionsListe, int keyVert)
        {
            // Exceptions from the mapper never reach the caller. They are logged and turned into a
            // FehlerObjekt carrying a message, so callers have to inspect the returned object.
            try
            {
                return Mapper.ProtokolliereFuerDispo(serverParameter, bestellpositionsListe, keyVert);
            }
            catch (Exception e)
            {
                // UserId ties the log entry to the requesting user.
                ElvoNex.LogSchreiber.SchreibeException(e, serverParameter.UserId, "IPOS");
                return new FehlerObjekt("AktualisiereVerteilschluessel Fehlgeschlagen");
            }
        }

        /// <summary>
        /// Protokolliert die Verteilung für die Wareneingangspositionen im Vlog
        /// </summary>
        /// <param name="serverParameter">ServerParameter</param>
        /// <param name="wareneingangspositionsListe">Liste der Schlüssel der Wareneingangspositionen</param>
        /// <param name="verteilung">Der Schlüssel für die Verteilung</param>
        /// <returns>Gibt einen <see cref="FehlerObjekt"/> zurück.</returns>
        public FehlerObjekt ProtokolliereFuerWareneingang(ServerParameter serverParameter, IList<int> wareneingangspositionsListe, int verteilung)
        {
            // If the list has no elements, the mapper is not called and an empty FehlerObjekt is
            // returned.
            if (!wareneingangspositionsListe.HatElemente())
            {
                return new FehlerObjekt();
            }

            return _ProtokolliereFuerWareneingang(serverParameter, wareneingangspositionsListe, verteilung);
        }

        /// <summary>
        /// Protokolliert die Verteilung für die Wareneingangspositionen im Vlog
        /// </summary>
        /// <param name="serverParameter">Serverparameter</param>
        /// <param name="wareneingangspositionsListe">Liste der Schlüssel der Wareneingangspositionen</param>
        /// <param name="verteilung">Der Schlüssel für die Verteilung</param>
        /// <returns>Gibt einen <see cref="FehlerObjekt"/> zurück.</returns>
        private FehlerObjekt _ProtokolliereFuerWareneingang(ServerParameter serverParameter, IList<int> wareneingangspositionsListe, int verteilung)
        {
            // Exceptions from the mapper never reach the caller. They are logged and turned into a
            // FehlerObjekt carrying a message, so callers have to inspect the returned object.
            try
            {
                return Mapper.ProtokolliereFuerWareneingang(serverParameter, wareneingangspositionsListe, verteilung);
            }
            catch (Exception e)
            {
                ElvoNex.LogSchreiber.SchreibeException(e, serverParameter.UserId, "IPOS");
                return new FehlerObjekt("AktualisiereVerteilschluessel Fehlgeschlagen");
            }
        }
    }
}
