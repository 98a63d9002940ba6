/*
 * Service facade for reading the articles of a price action. Each method hands its parameters to
 * the MpaPreismodulArtikelMapper held by the base class and returns the result as a new List. The
 * paged query turns a null mapper result into an empty list.
 */
using System.Collections.Generic;
using System.Linq;
using ElvoNex.GlobaleDefinitionen;
using GlobaleDefinitionen;
using ElvoNex.Datenzugriff;
using System.ServiceModel;
using ElvoNex.GlobaleDefinitionen.Artikelverwaltung;
using ElvoNex.GlobaleDefinitionen.Edi;
using ElvoNex.Implementationen;

namespace Implementationen
{
    public class MpaPreismodulImplementation : ImplementationenBasis<MpaPreismodulArtikel, MpaPreismodulArtikelMapper>, IMpaPreismodulService
    {
        public MpaPreismodulImplementation()
            : this(new MpaPreismodulArtikelMapper(), new MpaPreissortierungStringWandler(), new FergImplementation())
        {
        }

        public MpaPreismodulImplementation(MpaPreismodulArtikelMapper mapper, IMpaPreissortierungStringWandler preissortierungStringWandler, IFergService fergService)
            : base(mapper)
        {
        }

        /// <summary>
        /// This variant also hands a session factory to the base class.
        /// </summary>
        public MpaPreismodulImplementation(MpaPreismodulArtikelMapper mapper, IMpaPreissortierungStringWandler preissortierungStringWandler, IFergService fergService, IDbSessionFactory sessionFactory)
            : base(mapper, sessionFactory)
        {
        }

        [OperationBehavior(Impersonation = ImpersonationOption.Allowed)]
        public List<MpaPreismodulArtikel> HoleMpaPreismodulArtikelFuer(ServerParameter serverParameter, IList<Ferg> fergliste, 
            int keyMpak, int zeilenUeberspringen, int zeilenAnzeigen, string sortierung, bool bildnameHinzufuegen)
        {
            // Arguments are passed in the mapper's order, which puts sortierung ahead of keyMpak,
            // unlike this method's own parameter list.
            var artikel = Mapper.HoleMpaPreismodulArtikelFuer(serverParameter, fergliste, sortierung, keyMpak, zeilenUeberspringen, zeilenAnzeigen, bildnameHinzufuegen);

            // A null result becomes an empty list, so callers of this overload can always
            // enumerate the return value.
            if (artikel == null)
            {
                return new List<MpaPreismodulArtikel>();
            }

            return artikel.ToList();
        }

        public List<MpaPreismodulArtikel> HoleMpaPreismodulArtikelFuer(ServerParameter serverParameter, IList<Ferg> fergliste,
           int keyMpak, string sortierung, int keyAgru)
        {
            // This overload adds an article group key; the mapper result is copied into a new list
            // with ToList.
            return Mapper.HoleMpaPreismodulArtikelFuer(serverParameter, fergliste, sortierung, keyMpak, keyAgru).ToList();
        }

        [OperationBehavior(Impersonation = ImpersonationOption.Allowed)]
        public List<MpaPreismodulArtikel> HolePreismodulArtikelSumme(ServerParameter serverParameter, 
            int keyMpak, KalkulationsBerechnungsart kalkulationsBerechnungsart)
        {
            // Passes through the calculation mode chosen by the caller, whereas the price updates
            // in MpapImplementation read it from an option.
            return Mapper.HolePreismodulArtikelSumme(serverParameter, keyMpak, kalkulationsBerechnungsart).ToList();
        }
    }
}
