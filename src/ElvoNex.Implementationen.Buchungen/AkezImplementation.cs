/*
 * Creates a condition assignment (akez): one newly generated assignment key, shared by one row per
 * distinct condition key in the given list. Conditions not yet stored are first saved through the
 * condition service, which must work on the same connection. InitialisiereImplementation therefore
 * hands its connection to that service too. Without a preset connection, a transaction is opened
 * and both this mapper and the condition service are bound to it for the call.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using ElvoNex.Datenzugriff;
using GlobaleDefinitionen;
using Implementationen;

namespace ElvoNex.Implementationen.Buchungen
{
    /// <summary>Die Konditionszuordnungen (akez): eine neue Zuordnung je Satz von Konditionen.</summary>
    public class AkezImplementation : ImplementationenBasis<Akez, DatenMapper<Akez>>, IAkezService
    {
        private readonly IAkekService _AkekService;

        public AkezImplementation() : this(new DatenMapper<Akez>(), new DbSessionFactory(), new AkekImplementation())
        {
        }

        public AkezImplementation(DatenMapper<Akez> mapper, IDbSessionFactory sessionFactory, IAkekService akekService) : base(mapper, sessionFactory)
        {
            _AkekService = akekService;
        }

        public override void InitialisiereImplementation(IDbZugriff dbZugriff)
        {
            base.InitialisiereImplementation(dbZugriff);
            _AkekService.InitialisiereImplementation(dbZugriff);
        }

        public FehlerObjekt ErstelleZuordnungenFuerKonditionen(ServerParameter parameter, IList<Akek> konditionen)
        {
            // Empty and deleted conditions are ignored; if none remain, success is reported with
            // the key "0" and nothing is written.
            var liste = (konditionen ?? new List<Akek>()).Where(x => x != null && x.Status != ElementStatus.LeereElement && x.Status != ElementStatus.Geloescht).ToList();
            if (!liste.Any())
            {
                return new FehlerObjekt { EingefuegterSchluessel = "0" };
            }
            try
            {
                if (_DbZugriff != null)
                {
                    return _ErstelleZuordnung(parameter, liste, _DbZugriff);
                }
                return DbSession.FuehreInTransaktionAus(db =>
                {
                    _AkekService.InitialisiereImplementation(db);
                    Mapper.InitialisiereMapper(db);
                    try
                    {
                        return _ErstelleZuordnung(parameter, liste, db);
                    }
                    finally
                    {
                        // Unbinding in finally keeps the condition service and the mapper from
                        // holding the transaction's connection after it ends, also when an error
                        // occurs.
                        _AkekService.InitialisiereImplementation(null);
                        Mapper.InitialisiereMapper(null);
                    }
                });
            }
            catch (Exception ex)
            {
                // Any exception, including one from the transaction, is logged and returned as an
                // error object carrying its message.
                LogSchreiber.SchreibeException(ex, parameter == null ? string.Empty : parameter.UserId, "IPOS");
                return new FehlerObjekt(ex.Message);
            }
        }

        private FehlerObjekt _ErstelleZuordnung(ServerParameter parameter, List<Akek> konditionen, IDbZugriff db)
        {
            // A condition counts as new when it has key 0 or status Neu; these are saved first so
            // that every condition has a real key before assignment rows are written.
            var neue = konditionen.Where(x => x.akek_key_akek == 0 || x.Status == ElementStatus.Neu).ToList();
            if (neue.Any())
            {
                // The returned list is ignored, because the step relies on the service writing
                // akek_key_akek into the passed objects, as AkekImplementation does in _LegeAn.
                _AkekService.SpeichereKonditionen(parameter, neue);
            }
            var keyAkez = new SchluesselGeneratorBasis(db).HoleSchluesselFuer(parameter, "akez");
            // Distinct keys prevent duplicate rows when a condition appears twice; keys 5, 5 and 9
            // give two rows under the same akez key.
            foreach (var keyAkek in konditionen.Select(x => x.akek_key_akek).Distinct())
            {
                Mapper.Speichere(parameter, new Akez { akez_mandant = parameter.Mandant, akez_key_akez = keyAkez, akez_key_akek = keyAkek, Status = ElementStatus.Neu });
            }
            // KeyAkez der Konditionen bleibt, wie es ist: AuftragsKonditionenAktualisierer gibt dieselbe Liste als
            // "zuordnungen" weiter, ueber die BuchungskonditionenAktualisierer gerade laeuft.
            return new FehlerObjekt { EingefuegterSchluessel = keyAkez.ToString(CultureInfo.InvariantCulture) };
        }
    }
}
