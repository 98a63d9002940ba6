/*
 * Runs the shop-window article export through a mapper and turns every failure into a return
 * value. ErmittelUndSchreibeDaten picks one of two mapper export routines based on the
 * ekNettoExportieren flag. HoleMitFilterUndKeyShop returns the mapper's filtered rows for one
 * shop. Both methods catch any exception and log it with the caller's user id and a tag naming
 * class and method. They then report the failure through their return value instead of rethrowing.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using ElvoNex;
using ElvoNex.Datenzugriff;
using ElvoNex.GlobaleDefinitionen.Artikelverwaltung;
using GlobaleDefinitionen;

namespace Implementationen.Artikelverwaltung
{
    public class SchaufensterArtikelExportImplementation : ImplementationenBasis<SchaufensterArtikelExport, ISchaufensterArtikelExportMapper>, ISchaufensterArtikelExportService
    {
        #region Konstruktor

        /// <summary>
        /// Without an injected mapper, a new SchaufensterArtikelExportMapper is created and handed
        /// to the base class.
        /// </summary>
        public SchaufensterArtikelExportImplementation() : this(new SchaufensterArtikelExportMapper())
        {
        }

        public SchaufensterArtikelExportImplementation(ISchaufensterArtikelExportMapper mapper) : base(mapper)
        {

        }

        public SchaufensterArtikelExportImplementation(ISchaufensterArtikelExportMapper mapper, IDbSessionFactory sessionFactory) : base(mapper, sessionFactory)
        {
        }

        #endregion

        #region Implementation of ISchaufensterArtikelExportService

        public FehlerObjekt ErmittelUndSchreibeDaten(ServerParameter serverParameter, IList<Filterkriterium> filter, int keyShop, string datei, bool ekNettoExportieren)
        {
            try
            {
                // With the flag true the EK-netto variant of the mapper export runs, otherwise the
                // variant without it; the mapper's FehlerObjekt is returned as is.
                return ekNettoExportieren ? Mapper.ErmittelUndSchreibeDatenMitEkNetto(serverParameter, filter, keyShop, datei) : Mapper.ErmittelUndSchreibeDatenOhneEkNetto(serverParameter, filter, keyShop, datei);
            }
            catch (Exception ex)
            {
                LogSchreiber.SchreibeException(ex, serverParameter.UserId, $"{nameof(SchaufensterArtikelExportImplementation)} - {nameof(ErmittelUndSchreibeDaten)}");
                // ex.ToString() carries type, message and stack trace into the error object, so
                // callers see the full exception.
                return new FehlerObjekt(ex.ToString(), null);
            }
        }

        public ObservableCollection<SchaufensterArtikelExport> HoleMitFilterUndKeyShop(ServerParameter serverParameter, IList<Filterkriterium> filter, int keyShop)
        {
            try
            {
                return Mapper.HoleMitFilterUndKeyShop(serverParameter, filter, keyShop);
            }
            catch (Exception ex)
            {
                LogSchreiber.SchreibeException(ex, serverParameter.UserId, $"{nameof(SchaufensterArtikelExportImplementation)} - {nameof(HoleMitFilterUndKeyShop)}");
                // Null is the failure signal here, so callers must tell it apart from an empty
                // collection, which means no matching rows.
                return null;
            }
        }

        #endregion
    }
}
