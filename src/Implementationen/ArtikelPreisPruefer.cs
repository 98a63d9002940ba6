namespace Implementationen
{
	using System;
	using System.Collections.Generic;
	using System.Linq;
	using ElvoNex.Resourcen;
	using GlobaleDefinitionen;

	/// <summary>
	/// Preispruefer fuer Artikelpreise.
	/// </summary>
	public class ArtikelPreisPruefer : IArtikelPreisPruefer
	{
		private readonly WinWaResourcenManager _WinWaResourcenManager;

		#region Konstruktoren

		/// <summary>
		/// Konstruktor
		/// </summary>
		public ArtikelPreisPruefer()
		{
			_WinWaResourcenManager = new WinWaResourcenManager();
		}

		#endregion

		/// <summary>
		/// Prueft, ob die zukuenftigen Preise gespeichert werden koennen.
		/// Dazu wird geprueft, ob es bereits einen Preis mit dem Eintrittsdatum gibt.
		/// </summary>
		/// <param name="serverParameter">Server parameter.</param>
		/// <param name="artikel">Artikel.</param>
		/// <param name="zukuenftigeDatumswerte">Eintrittsdatum.</param>
		/// <returns>Fehlerobjekt; ohne Fehler, wenn die Preise gespeichert werden koennen.</returns>
		public FehlerObjekt KoennenDiePreisGespeichertWerden(ServerParameter serverParameter, Artikel artikel, IList<DateTime> zukuenftigeDatumswerte)
		{
			FehlerObjekt fehlerListe = new FehlerObjekt();
			// A null or empty list returns an error object without errors and reads no prices.
			if (zukuenftigeDatumswerte == null || !zukuenftigeDatumswerte.Any())
			{
				return new FehlerObjekt();
			}

			try
			{
				// The resource texts below are read after the culture has been set from the user's
				// language.
				_WinWaResourcenManager.SetzeKulturAusSprache(serverParameter.Sprache);
				foreach (var datum in zukuenftigeDatumswerte)
				{
					// Only prices with status NEU and an ab-date exactly equal to the given
					// DateTime count. Each matching date adds one error.
					var artikelpreis = artikel.Preise.FirstOrDefault(x => x.Ek.arek_ab == datum && x.Status == ElementStatus.NEU);
					if (artikelpreis != null)
					{
						Fehler fehler = new Fehler
						{
							Fehlernummer = FehlerNummer.EintrittsdatumBereitsVorhanden,
							Fehlermeldung = string.Format(
								_WinWaResourcenManager["PreisFuerDasDatumSchonVorhanden"],
								datum.ToString("d")),
							Anzeigetext = _WinWaResourcenManager["Fehler_beim_Speichern_der_Preise"]
						};
						fehlerListe.Add(fehler);
					}
				}
			}
			catch (Exception e)
			{
				// Any exception adds one error with its message. Errors already collected for
				// earlier dates stay in the list.
				Fehler fehler = new Fehler
				{
					Fehlernummer = FehlerNummer.EintrittsdatumBereitsVorhanden,
					Fehlermeldung = e.Message,
					Anzeigetext = "Fehler beim Speichern der Preise."
				};
				fehlerListe.Add(fehler);
			}

			return fehlerListe;
		}
	}
}
