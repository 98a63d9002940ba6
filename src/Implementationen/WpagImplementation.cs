using ElvoNex.Datenzugriff;
using ElvoNex.GlobaleDefinitionen.Extensions;
using ElvoNex.GlobaleDefinitionen.Kasse.Backend.Exceptions;
using GlobaleDefinitionen;

namespace Implementationen
{
    using System;
    using System.Collections.Generic;
    using System.ServiceModel;

    /// <summary>
    /// Implementiert <see cref="IWpagService"/>.
    /// </summary>
    public class WpagImplementation : ImplementationenBasis<Wpag, IWpagMapper>, IWpagService
    {
        /// <summary>
        /// Erzeugt einen neuen <see cref="WpagImplementation"/>
        /// </summary>
        public WpagImplementation()
            : base(new WpagMapper())
        {
        }

        /// <summary>
        /// Erzeugt einen <see cref="WpagImplementation"/>.
        /// Diese Überladung ist für Unit Tests gedacht, bei denen der <see cref="IDbSessionFactory"/> gemockt wird.
        /// </summary>
        /// <param name="mapper">Legt den <see cref="IWpagMapper"/> fest, der verwendet wird.</param>
        public WpagImplementation(IWpagMapper mapper)
            : base(mapper)
        {
        }

        /// <summary>
        /// Erzeugt einen <see cref="WpagImplementation"/>.
        /// Diese Überladung ist für den Unit Test gedacht.
        /// </summary>
        /// <param name="mapper">Legt den <see cref="IWpagMapper"/> fest, der verwendet wird.</param>
        /// <param name="sessionFactory">Legt die <see cref="IDbSessionFactory"/> fest, die verwendet wird.</param>
        public WpagImplementation(IWpagMapper mapper, IDbSessionFactory sessionFactory)
            : base(mapper, sessionFactory)
        {
        }

        /// <summary>
        /// Ermittelt alle <see cref="Wpag"/>, die anhand des gegeben Filter gefunden werden und bereits zugeordnet sind
        /// </summary>
        /// <param name="serverParameter">ServerParameter</param>
        /// <param name="filterkriterien">Liste von Filterkriterien</param>
        /// <returns>die Menge der <see cref="Wpag"/>, die anhand des gegeben Filters gefunden wurden.</returns>
        [OperationBehavior(Impersonation = ImpersonationOption.Allowed)]
        public System.Collections.ObjectModel.ObservableCollection<Wpag> HoleZugeordneteMengeFuerFilter(ServerParameter serverParameter, IList<Filterkriterium> filterkriterien)
        {
            // On any mapper exception, an empty collection is returned after logging. Callers
            // therefore cannot tell a failure from a filter without matches.
            try
            {
                return Mapper.HoleZugeordneteMengeFuerFilter(serverParameter, filterkriterien);
            }
            catch (Exception ex)
            {
                ElvoNex.LogSchreiber.SchreibeException(ex, serverParameter.UserId, "IPOS");
                return new System.Collections.ObjectModel.ObservableCollection<Wpag>();
            }
        }

        /// <summary>
        /// Aktualisiert die Wareneingangspositionen im gegebenen Wertebereich auf den gegeben Verteilungsschlüssel s. WEPT_KEY_VERTEILUNG_FK 
        /// </summary>
        /// <param name="serverParameter">ServerParameter</param>
        /// <param name="keyWpags">Liste der Primärschlüssel der Wareneingangspositionen</param>
        /// <param name="keyVert">Verteilung</param>
        /// <returns>Gibt einen <see cref="FehlerObjekt"/> zurück.</returns>
        [OperationBehavior(Impersonation = ImpersonationOption.Allowed)]
        public FehlerObjekt AktualisiereVerteilschluessel(ServerParameter serverParameter, IEnumerable<int> keyWpags, int keyVert)
        {
            // There is no shortcut for an empty key list here; keyWpags reaches the mapper as
            // given. A failure comes back as a FehlerObjekt with a message instead of an
            // exception.
            try
            {
                return Mapper.AktualisiereVerteilschluessel(serverParameter, keyWpags, keyVert);
            }
            catch (Exception ex)
            {
                ElvoNex.LogSchreiber.SchreibeException(ex, serverParameter.UserId, "IPOS");
                return new FehlerObjekt("AktualisiereVerteilschluessel Fehlgeschlagen");
            }
        }

        /// <summary>
        /// Aktualisiert die Zuordnung von WEKO und WEPA oder von Bestellung und Paket zum jeweiligen Artikel im Wareneingang und weist ihn der gewählten Verteilung zu.
        /// </summary>
        /// <param name="serverParameter">ServerParameter</param>
        /// <param name="keyWkop">Schlüssel des Wareneingangskontrollpostenarchivs</param>
        /// <param name="keyWpar">Schlüssel des WareneingangsPaketarchivs</param>
        /// <param name="keyWpags">Liste der Schlüssel der zugeordneten Wareneingangspositionen, die zugeordnet werden sollen</param>
        /// <param name="keyAkez">Primärschlüssel der Artikelkennzeichnung</param>
        /// <returns>Gibt einen <see cref="FehlerObjekt"/> zurück.</returns>
        [OperationBehavior(Impersonation = ImpersonationOption.Allowed)]
        public FehlerObjekt AktualisiereZuordnungen(ServerParameter serverParameter, int keyWkop, int keyWpar, IEnumerable<int> keyWpags, int keyAkez)
        {
            // All keys are passed to the mapper unchecked. Exceptions are logged and returned as a
            // FehlerObjekt, so the caller must check the result to detect a failed assignment.
            try
            {
                return Mapper.AktualisiereZuordnungen(serverParameter, keyWkop, keyWpar, keyWpags, keyAkez);
            }
            catch (Exception ex)
            {
                ElvoNex.LogSchreiber.SchreibeException(ex, serverParameter.UserId, "IPOS");
                return new FehlerObjekt("Aktualisieren der Zuordnungen fehlgeschlagen");
            }
        }
    }
}
