/*
 * Generic base for services over one entity type, where each public operation hands its work to a
 * mapper through one of two wrappers: _Hole for reads and _Schreibe for writes. Both wrappers
 * first call _ErstelleBenoetigtenMapper, which builds a mapper from the _Erzeuge factory when none
 * was passed in. They then run the call and turn any exception into a log entry plus an empty
 * collection or a FehlerObjekt. InitialisiereImplementation should run before the first operation,
 * because it stores the database access used to initialise both the constructor's mapper and a
 * later factory-built one.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using ElvoNex;
using ElvoNex.Datenzugriff;
using GlobaleDefinitionen;

namespace Implementationen
{
    /// <summary>
    /// Basis der Implementationen auf einer Tabelle: die allgemeinen Operationen laufen ueber den Mapper;
    /// Fehler werden geloggt und als FehlerObjekt bzw. leere Liste zurueckgegeben.
    /// </summary>
    public abstract class ImplementationenBasis<TElement, TMapper> : IImplementation<TElement>
        where TMapper : class, IDatenMapper<TElement>
    {
        /// <summary>
        /// Source of database sessions; never null after construction, because a null argument
        /// falls back to a new DbSessionFactory.
        /// </summary>
        private readonly IDbSessionFactory _SessionFactory;
        /// <summary>
        /// Created on the first read of DbSession and reused after that.
        /// </summary>
        private IDbSession _DbSession;
        /// <summary>
        /// Set by InitialisiereImplementation; while it is still null, a factory-built mapper is
        /// created without being initialised.
        /// </summary>
        protected IDbZugriff _DbZugriff;
        /// <summary>
        /// Optional mapper factory, used only while Mapper is null; it receives the call's
        /// parameters and the stored database access.
        /// </summary>
        protected Func<ServerParameter, IDbZugriff, TMapper> _Erzeuge;

        /// <summary>
        /// Uses a fresh DbSessionFactory; derived classes without an injectable factory come
        /// through here.
        /// </summary>
        protected ImplementationenBasis(TMapper mapper) : this(mapper, new DbSessionFactory())
        {
        }

        protected ImplementationenBasis(TMapper mapper, IDbSessionFactory sessionFactory)
        {
            Mapper = mapper;
            _SessionFactory = sessionFactory ?? new DbSessionFactory();
        }

        protected TMapper Mapper { get; set; }

        /// <summary>
        /// Lazy: the first access asks the factory for a session, and later accesses return the
        /// same one.
        /// </summary>
        protected IDbSession DbSession
        {
            get { return _DbSession ?? (_DbSession = _SessionFactory.CreateSession()); }
        }

        /// <summary>
        /// Stores the access for later factory-built mappers and passes it to a mapper that already
        /// exists; with a null Mapper, only the access is stored.
        /// </summary>
        public virtual void InitialisiereImplementation(IDbZugriff dbZugriff)
        {
            _DbZugriff = dbZugriff;
            if (Mapper != null)
            {
                Mapper.InitialisiereMapper(dbZugriff);
            }
        }

        public virtual ObservableCollection<TElement> HoleAlle(ServerParameter parameter)
        {
            // Every read has this shape: a failing mapper yields an empty collection, so callers
            // cannot tell an error from having no rows.
            return _Hole(parameter, () => Mapper.HoleAlle(parameter));
        }

        public virtual ObservableCollection<TElement> HoleAlleFuerFilter(ServerParameter parameter, IList<Filterkriterium> filterkriterien)
        {
            return _Hole(parameter, () => Mapper.HoleAlleFuerFilter(parameter, filterkriterien));
        }

        public virtual ObservableCollection<TElement> HoleKurzliste(ServerParameter parameter)
        {
            return _Hole(parameter, () => Mapper.HoleKurzliste(parameter));
        }

        public virtual ObservableCollection<TElement> HoleSuchergebnis(ServerParameter parameter, string suchText, int maximaleAnzahlTreffer)
        {
            return _Hole(parameter, () => Mapper.HoleSuchergebnis(parameter, suchText, maximaleAnzahlTreffer));
        }

        public virtual FehlerObjekt Speichere(ServerParameter parameter, TElement element)
        {
            // Writes report failure through the returned FehlerObjekt instead of throwing.
            return _Schreibe(parameter, () => Mapper.Speichere(parameter, element));
        }

        public virtual FehlerObjekt SpeichereListe(ServerParameter parameter, IList<TElement> liste)
        {
            return _Schreibe(parameter, () => Mapper.SpeichereListe(parameter, liste));
        }

        public virtual FehlerObjekt SpeichereOderAktualisiere(ServerParameter parameter, TElement element, IList<Filterkriterium> filterkriterien)
        {
            return _Schreibe(parameter, () => Mapper.SpeichereOderAktualisiere(parameter, element, filterkriterien));
        }

        public virtual FehlerObjekt Loesche(ServerParameter parameter, TElement element)
        {
            return _Schreibe(parameter, () => Mapper.Loesche(parameter, element));
        }

        public virtual FehlerObjekt LoescheFuerFilter(ServerParameter parameter, IList<Filterkriterium> filterkriterien)
        {
            return _Schreibe(parameter, () => Mapper.LoescheFuerFilter(parameter, filterkriterien));
        }

        /// <summary>Der Meldungstext zum Schluessel in der Sprache (Resourcen.txt); ein unbekannter Schluessel kommt als er selbst zurueck.</summary>
        protected string _Uebersetze(string sprache, string schluessel)
        {
            return ElvoNex.Resourcen.WinWaResourcenManager.ErstelleResourcenManager(sprache)[schluessel];
        }

        /// <summary>Eine Ausnahme eines Dienstes mit Ergebnis: geloggt und zum Fehlschlag.</summary>
        protected Ergebnis<T> _BehandleTypedException<T>(ServerParameter serverParameter, Exception exception)
        {
            LogSchreiber.SchreibeException(exception, serverParameter == null ? string.Empty : serverParameter.UserId, "IPOS");
            return Ergebnis<T>.Fehlschlag(exception);
        }

        /// <summary>Eine Ausnahme eines Dienstes ohne Inhalt: geloggt und zum Fehlschlag.</summary>
        protected Ergebnis _BehandleException(ServerParameter serverParameter, Exception exception)
        {
            LogSchreiber.SchreibeException(exception, serverParameter == null ? string.Empty : serverParameter.UserId, "IPOS");
            return Ergebnis.Fehlschlag(exception);
        }

        /// <summary>Die Fehler eines Ergebnisses als Fehlschlag mit Inhaltstyp T.</summary>
        protected Ergebnis<T> _GibTypedFehlermeldungZurueck<T>(Ergebnis ergebnis)
        {
            return Ergebnis<T>.Fehlschlag(ergebnis.Fehler);
        }

        /// <summary>
        /// Ensures a mapper exists; derived methods that use Mapper directly call this first.
        /// </summary>
        protected void _ErstelleBenoetigtenMapper(ServerParameter parameter)
        {
            // A mapper passed to the constructor is never replaced; the factory runs only while
            // Mapper is null.
            if (Mapper == null && _Erzeuge != null)
            {
                Mapper = _Erzeuge(parameter, _DbZugriff);
                // Without an earlier InitialisiereImplementation, the new mapper stays
                // uninitialised.
                if (_DbZugriff != null)
                {
                    Mapper.InitialisiereMapper(_DbZugriff);
                }
            }
        }

        /// <summary>
        /// Mapper creation sits inside the try, so a failure there is also logged and turned into
        /// an empty collection.
        /// </summary>
        private ObservableCollection<TElement> _Hole(ServerParameter parameter, Func<ObservableCollection<TElement>> holen)
        {
            try
            {
                _ErstelleBenoetigtenMapper(parameter);
                return holen();
            }
            catch (Exception ex)
            {
                // Logged under the user id, or an empty string when no parameters were given, with
                // the tag "IPOS" used throughout these services.
                LogSchreiber.SchreibeException(ex, parameter == null ? string.Empty : parameter.UserId, "IPOS");
                return new ObservableCollection<TElement>();
            }
        }

        private FehlerObjekt _Schreibe(ServerParameter parameter, Func<FehlerObjekt> schreiben)
        {
            try
            {
                _ErstelleBenoetigtenMapper(parameter);
                return schreiben();
            }
            catch (Exception ex)
            {
                LogSchreiber.SchreibeException(ex, parameter == null ? string.Empty : parameter.UserId, "IPOS");
                // Only the exception message goes into the returned FehlerObjekt.
                return new FehlerObjekt(ex.Message);
            }
        }
    }
}
