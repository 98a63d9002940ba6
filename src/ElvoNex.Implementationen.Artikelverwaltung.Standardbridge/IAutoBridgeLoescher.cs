using GlobaleDefinitionen;

namespace ElvoNex.Implementationen.Artikelverwaltung.Standardbridge
{
	public interface IAutoBridgeLoescher
	{
		/// <summary>
		/// Deletes the data for the given Brik; the outcome comes back as an Ergebnis.
		/// </summary>
		Ergebnis Loesche(ServerParameter serverParameter, Brik brik);

		/// <summary>
		/// Löscht Bilder, die während automatischen Bridge eingesteuert wurden
		/// </summary>
		/// <param name="bilderVerzeichnis">Bilderverzeichnis</param>
		void LoescheBilder(string bilderVerzeichnis);
	}
}
