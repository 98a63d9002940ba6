namespace ElvoNex.Implementationen.Artikelverwaltung
{
    using global::ElvoNex.Datenzugriff;
    using global::GlobaleDefinitionen;

    using System;

    /// <summary>
    /// Impleemtierung der ArtikelBebuchtSchnittselle
    /// </summary>
    public class ArtikelBebuchtImplementation : IArtikelBebuchtImplementation
    {
        /// <summary>
        /// Stored as passed in; a null value here only fails at the first GibtEsBuchungenFuer call.
        /// </summary>
        private readonly IArtikelBebuchtErmittler _ArtikelBebuchtErmittler;

        /// <summary>
        /// Initializes a new instance of the <see cref="ArtikelBebuchtImplementation"/> class.
        /// </summary>
        public ArtikelBebuchtImplementation()
            : this(new ArtikelBebuchtErmittler())
        {
        }

        /// <summary>
        /// Konstruktor mit Layerinjektion, kann für den Test verwendet werden.
        /// </summary>
        /// <param name="artikelBebuchtErmittler">Layerimplementierung</param>
        public ArtikelBebuchtImplementation(IArtikelBebuchtErmittler artikelBebuchtErmittler)
        {
            _ArtikelBebuchtErmittler = artikelBebuchtErmittler;
        }

        /// <summary>
        /// Prüft, ob es Buchungen für den Artikel gibt.
        /// </summary>
        /// <param name="serverParameter"><see cref="ServerParameter"/></param>
        /// <param name="keyAgru">Artikelschlüssel</param>
        /// <param name="keyAaus">Ausführungsschlüssel</param>
        /// <returns><code>true</code>, wenn es Buchungen für diesen Artikel gibt, sonst <code>false</code></returns>
        /// <exception cref="ArgumentNullException">Wenn serverparameter <code>null</code> ist.</exception>
        public bool GibtEsBuchungenFuer(ServerParameter serverParameter, int keyAgru, byte keyAaus)
        {
            // Only serverParameter is checked. keyAgru and keyAaus go to the Ermittler unchecked,
            // so zero or unknown keys are its concern.
            if (serverParameter == null)
            {
                throw new ArgumentNullException("serverParameter");
            }
            return _ArtikelBebuchtErmittler.GibtEsBuchungenFuer(serverParameter, keyAgru, keyAaus);
        }
    }
}
