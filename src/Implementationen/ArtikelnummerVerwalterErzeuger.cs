/*
 * Builds an IArtikelnummerVerwalter from the Arau records that match a fixed filter, fetched
 * through the injected IArauService. Erzeuge resets Fehler on each call. When no record matches,
 * it logs an error, stores the same message in Fehler and returns null, so callers need to check
 * Fehler or the null result.
 */
using ElvoNex;
using ElvoNex.Implementationen.Artikelverwaltung;
using ElvoNex.Resourcen;
using GlobaleDefinitionen;
using System.Collections.Generic;

namespace Implementationen
{
    public class ArtikelnummerVerwalterErzeuger : IArtikelnummerVerwalterErzeuger
    {
        public IArtikelnummerVerwalter ArtikelnummerVerwalter { get; private set; }
        public FehlerObjekt Fehler { get; set; }

        private readonly IArauService _ArauService;

        public ArtikelnummerVerwalterErzeuger() : this(new ArauImplementation())
        { }

        public ArtikelnummerVerwalterErzeuger(IArauService arauService)
        {
            _ArauService = arauService;
        }

        public IArtikelnummerVerwalter Erzeuge(ServerParameter serverParameter)
        {
            // Reset first so that a failure from an earlier call does not carry over to this one.
            Fehler = new FehlerObjekt();
            return _ErzeugeArtikelnummerVerwalter(serverParameter);
        }

        private IArtikelnummerVerwalter _ErzeugeArtikelnummerVerwalter(ServerParameter serverParameter)
        {
            var arau = _ArauService.HoleAlleFuerFilter(serverParameter, _ErstelleFilterkriterienFuerArau());

            // Only an empty result counts as failure; any non-empty list is handed to
            // ArtikelnummerVerwalter as is.
            if (_EsKonntenKeinArtikelnummeraufbauErmitteltWerden(arau))
            {
                // The same resource text is used for the log entry and the returned error, with
                // this class name as the source.
                LogSchreiber.SchreibeLogEintrag(LogLevel.Error, StaticsResourcen.Resourcen["Es_konnte_kein_Artikelnummeraufbau_ermittelt_werden"], serverParameter.UserId, "ArtikelnummerVerwalterErzeuger");
                Fehler = new FehlerObjekt(StaticsResourcen.Resourcen["Es_konnte_kein_Artikelnummeraufbau_ermittelt_werden"]);
                return null;
            }
            return new ArtikelnummerVerwalter(arau);
        }

        private static bool _EsKonntenKeinArtikelnummeraufbauErmitteltWerden(System.Collections.ObjectModel.ObservableCollection<Arau> arau)
        {
            return arau.Count == 0;
        }

        private List<Filterkriterium> _ErstelleFilterkriterienFuerArau()
        {
            // A single equality criterion that compares arau_key_gebe with 1.
            return new List<Filterkriterium>()
            {
                new Filterkriterium()
                {
                    Filtertyp = Filtertyp.Gleich,
                    Operator = "=",
                    Tabellenfeld = "arau_key_gebe",
                    Wert = 1
                }
            };
        }
    }
}
