/*
 * Builds the parameter object used to create one article from a group of Brie records. Erzeuge
 * takes the group's first record and, through the ermittler passed in, derives the group
 * matchcode, year code and tax key. The image manager produces an image name from the group, and
 * these values plus keyAgru and KeyGebe are bundled into a Bestandteile object that the importer
 * turns into the parameter. Purchase and sale price lists are attached afterwards when price
 * generation succeeds. The price generator is initialised only once per instance, with the branch
 * list of the first ermittler seen.
 */
namespace Implementationen
{
    using GlobaleDefinitionen;
    using System.Linq;

    public class BrieArtikelErzeugerParameterErzeuger : IBrieArtikelErzeugerParameterErzeuger
    {
        private readonly IBrieArtikelWerteImportierer _BrieArtikelWerteImportierer;
        private readonly IAutoBridgePreiseErzeuger _AutoBridgePreiseErzeuger;
        private readonly IAutoBridgeBilderVerwalter _AutoBridgeBilderVerwalter;

        /// <summary>
        /// Becomes true after the first Erzeuge call has initialised the price generator and stays
        /// true for the instance's lifetime, so branch lists from later ermittler instances are
        /// never passed on.
        /// </summary>
        private bool _ErzeugerInitialisiert;

        /// <summary>
        /// Wires the concrete implementations; the second constructor lets callers substitute them.
        /// </summary>
        public BrieArtikelErzeugerParameterErzeuger()
            : this(new BrieArtikelWerteImportierer(), new AutoBridgePreiseErzeuger(), new AutoBridgeBilderVerwalter())
        {
        }

        public BrieArtikelErzeugerParameterErzeuger(IBrieArtikelWerteImportierer brieArtikelWerteImportierer, IAutoBridgePreiseErzeuger autoBridgePreiseErzeuger, IAutoBridgeBilderVerwalter autoBridgeBilderVerwalter)
        {
            _BrieArtikelWerteImportierer = brieArtikelWerteImportierer;
            _AutoBridgePreiseErzeuger = autoBridgePreiseErzeuger;
            _AutoBridgeBilderVerwalter = autoBridgeBilderVerwalter;
        }

        public BrieArtikelErzeugerParameter Erzeuge(ServerParameter serverParameter, IGrouping<int, Brie> brieGruppe, int keyAgru, IAutoBridgeArtikelAnlageWerteErmittler autoBridgeArtikelAnlageWerteErmittler)
        {
            _InitialisiereErzeuger(serverParameter, autoBridgeArtikelAnlageWerteErmittler);

            // First() throws on an empty group, so every group needs at least one Brie; its first
            // record stands for the whole group when deriving matchcode, year code and tax key.
            var ersteBrie = brieGruppe.First();
            var agruMatchcode = autoBridgeArtikelAnlageWerteErmittler.ErmittleAgruMatchcode(serverParameter, ersteBrie);

            var jzkz = autoBridgeArtikelAnlageWerteErmittler.ErmittleJahreskennzeichen(ersteBrie, autoBridgeArtikelAnlageWerteErmittler.ListeSaisons);
            var keyMwkz = autoBridgeArtikelAnlageWerteErmittler.ErmittleKeyMwkz(ersteBrie, autoBridgeArtikelAnlageWerteErmittler.ListeMwst);
            // The image name depends on the matchcode, so the matchcode must be derived first; the
            // whole group is passed, not only the first record.
            var bildname = _AutoBridgeBilderVerwalter.ErstelleBildNameUndKopiereBild(serverParameter, brieGruppe, agruMatchcode);

            var parameterBestandteile = _ErstelleArtikelErzeugerParameterBestandteile(keyAgru, agruMatchcode, autoBridgeArtikelAnlageWerteErmittler.KeyGebe, jzkz, keyMwkz, bildname);
            var parameter = _BrieArtikelWerteImportierer.ErstelleArtikelErzeugerParameterAusBrieGruppe(serverParameter, parameterBestandteile, brieGruppe);
            // Prices can only be added once the importer has produced the parameter object they
            // are written into.
            _FuegePreiseDerArtikelErzeugerParameterHinzu(serverParameter, brieGruppe, keyAgru, parameter);

            return parameter;
        }

        private void _InitialisiereErzeuger(ServerParameter serverParameter, IAutoBridgeArtikelAnlageWerteErmittler autoBridgeArtikelAnlageWerteErmittler)
        {
            // Later calls skip initialisation, so the price generator keeps the state from its
            // first setup.
            if (_ErzeugerInitialisiert)
            {
                return;
            }
            _AutoBridgePreiseErzeuger.Initialisiere(serverParameter, autoBridgeArtikelAnlageWerteErmittler.ListeFilialen);
            _ErzeugerInitialisiert = true;
        }

        private ArtikelErzeugerParameterBestandteile _ErstelleArtikelErzeugerParameterBestandteile(int keyAgru, int agruMatchcode, byte keyGebe, byte jzkz, short keyMwkz, string bildname)
        {
            return new ArtikelErzeugerParameterBestandteile
            {
                KeyAgru = keyAgru,
                AgruMatchcode = agruMatchcode,
                KeyGebe = keyGebe,
                Jahreskennzeichen = jzkz,
                KeyMwkz = keyMwkz,
                Bildname = bildname
            };
        }

        private void _FuegePreiseDerArtikelErzeugerParameterHinzu(ServerParameter serverParameter, IGrouping<int, Brie> brieGruppe, int keyAgru, BrieArtikelErzeugerParameter parameter)
        {
            // When ErzeugePreise reports false, ListeArek and ListeArvk keep whatever the importer
            // set.
            if (_AutoBridgePreiseErzeuger.ErzeugePreise(serverParameter, keyAgru, brieGruppe) == false)
            {
                return;
            }
            parameter.ListeArek = _AutoBridgePreiseErzeuger.Einkaufpreise;
            parameter.ListeArvk = _AutoBridgePreiseErzeuger.Verkaufpreise;
        }
    }
}
