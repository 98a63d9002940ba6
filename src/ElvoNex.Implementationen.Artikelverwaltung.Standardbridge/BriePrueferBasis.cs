/*
 * Base class for Brie checks. It holds the error text, the NrFehlt flag and the
 * IArtikelNrBestandteileverwalter that Initialisierung supplies.
 */
using ElvoNex.Resourcen;
using GlobaleDefinitionen;

namespace ElvoNex.Implementationen.Artikelverwaltung.Standardbridge {
    public abstract class BriePrueferBasis : IBriePrueferElemente {
        protected string _Fehler;
        protected IArtikelNrBestandteileverwalter _Ermittler;

        #region Implementation von IBriePrueferElemente

        public abstract string Pruefe(Brie brie);

        public StandardbridgePruefer Typ { get; protected set; }
        public bool NrFehlt { get; protected set; }
        public IWinWaResourcenManager ResourcenManager { get; set; }

        #endregion

        public virtual void Initialisierung(IArtikelNrBestandteileverwalter ermittler) {
            _Ermittler = ermittler;
        }

        /// <summary>
        /// Subclasses call this at the start of Pruefe so the result of a previous check does not
        /// carry over.
        /// </summary>
        protected virtual void _Init() {
            _Fehler = string.Empty;
            NrFehlt = false;
        }
    }
}
