namespace Implementationen
{
	using System;
	using ElvoNex.Datenzugriff;
	using GlobaleDefinitionen;

	/// <summary>
	/// Naechste freie Artikelnummer ermittel und einsetzen.
	/// </summary>
	public class ArtikelnummerSetzer : IArtikelnummerSetzer
	{
		private readonly IAgruService _AgruImplementation;
		/// <summary>
		/// These fields hold per-call state, so one instance must not run two calls at the same
		/// time.
		/// </summary>
		private ServerParameter _ServerParameter;
		private Artikel _Artikel;
		private int _StartIndex;
		private int _Laenge;

		
#region Konstruktoren

		/// <summary>
		/// Konstruktor
		/// </summary>
		public ArtikelnummerSetzer()
		{
			_AgruImplementation = new AgruImplementation();
		}

		/// <summary>
		/// Konstruktor fuer Unit Test
		/// </summary>
		/// <param name="agruImplementation">Implementation des Agru-Services</param>
		public ArtikelnummerSetzer(IAgruService agruImplementation)
		{
			_AgruImplementation = agruImplementation;
		}

		#endregion
				
		/// <summary>
		/// Initialisiert die Agru-Implementation mit dem Datenbankzugriff.
		/// </summary>
		public void InitialisiereImplementation(IDbZugriff dbZugriff)
		{
			_AgruImplementation.InitialisiereImplementation(dbZugriff);
		}

		/// <summary>
		/// Setzt die naechste freie Artikelnummer in das Artikel Objekt.
		/// </summary>
		/// <param name="serverParameter">Serverparameter.</param>
		/// <param name="artikel">Artikel.</param>
		/// <param name="startIndex">Startindex an dem die Artikelnummer eingesetzt wird.</param>
		/// <param name="laenge">Laenge der Artikelnummer.</param>
		/// <returns>Aktualisitertes Artikelobjekt.</returns>
		public Artikel SetzeArtikelnummerIn(ServerParameter serverParameter, Artikel artikel, int startIndex, int laenge)
		{
			// The arguments are checked before any state is stored, so a null argument leaves the
			// fields of the previous call.
			_PruefeParameter(serverParameter, artikel);
			_SpeichereParameter(serverParameter, artikel, startIndex, laenge);

			// The unchanged check comes first and avoids the uniqueness query. Only a changed
			// number that is not unique gets replaced.
			if (_IstDieArtikelnummerUnveraendert() || _IstDieArtikelnummerEindeutig())
			{
				return _Artikel;
			}
			_TrageDieNeueArtikelnummerEin();
			return _Artikel;
		}

		private void _PruefeParameter(ServerParameter serverParameter, Artikel artikel)
		{
			if (serverParameter == null)
			{
				throw new ArgumentNullException("serverParameter");
			}

			if (artikel == null)
			{
				throw new ArgumentNullException("artikel");
			}
		}

		private void _SpeichereParameter(ServerParameter serverParameter, Artikel artikel, int startIndex, int laenge)
		{
			_ServerParameter = serverParameter;
			_Artikel = artikel;
			_StartIndex = startIndex;
			_Laenge = laenge;
		}

		private bool _IstDieArtikelnummerUnveraendert()
		{
			return !_Artikel.ArtikelnummerHatSichGeaendert;
		}

		private bool _IstDieArtikelnummerEindeutig()
		{
			return _AgruImplementation.IstDieArtikelnummerEindeutig(_ServerParameter, _Artikel.Grunddaten.agru_anr);
		}

		private void _TrageDieNeueArtikelnummerEin()
		{
			// The whole agru_anr is replaced by the service result. startIndex and laenge are
			// passed through unchanged.
			_Artikel.Grunddaten.agru_anr = _AgruImplementation.ErmittleNaechsteFreieArtikelnummer(_ServerParameter, _Artikel.Grunddaten.agru_anr, _StartIndex, _Laenge);
		}
	}
}
