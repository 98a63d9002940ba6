/*
 * Keeps at most one article-number element for each ArtikelNrBestandteilTyp. The list is created
 * lazily on the first lookup and stays null until then.
 */
using System.Collections.Generic;
using System.Linq;
using GlobaleDefinitionen;

namespace ElvoNex.Implementationen.Artikelverwaltung.Standardbridge {
    public class ArtikelNrEnthaelt : IArtikelNrEnthaelt {
        public List<IArtikelNrElement> ArtikelNrBestandteile { get; private set; }

        /// <summary>
        /// Enthaelt goes through Gebe, which creates the list before Add runs. A later element of a
        /// type that is already present is ignored.
        /// </summary>
        public void FuegeHinzu(IArtikelNrElement bestandteil) {
            if (Enthaelt(bestandteil.Typ)) {
                return;
            }
            ArtikelNrBestandteile.Add(bestandteil);
        }

        public bool Enthaelt(ArtikelNrBestandteilTyp bestandteil) {
            return Gebe(bestandteil) != null;
        }

        public IArtikelNrElement Gebe(ArtikelNrBestandteilTyp bestandteil) {
            _ErstelleListeWennNochNichtVorhanden();
            return ArtikelNrBestandteile.FirstOrDefault(x => x.Typ == bestandteil);
        }

        private void _ErstelleListeWennNochNichtVorhanden() {
            if (ArtikelNrBestandteile == null) {
                ArtikelNrBestandteile = new List<IArtikelNrElement>();
            }
        }
    }
}
