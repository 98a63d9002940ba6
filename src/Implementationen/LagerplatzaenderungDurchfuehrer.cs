/*
 * Applies a storage-location change to one item variant, identified by keyAgru and keyAaus. The
 * property checker compares the old and new value and returns either a change or null. The change
 * executor then saves that single change together with fixed change options. Any exception is
 * logged and returned as an error object instead of being thrown.
 */
using System;
using System.Collections.Generic;
using ElvoNex;
using ElvoNex.Datenzugriff;
using ElvoNex.GlobaleDefinitionen.Artikelverwaltung;
using GlobaleDefinitionen;

namespace Implementationen
{
	public class LagerplatzaenderungDurchfuehrer : ILagerplatzaenderungDurchfuehrer
	{
		#region Fields

		#region Private Fields

		private readonly IEigenschaftsPrueferWerteVergleich _EigenschaftsPruefer;
		private readonly IAenderungsAusfuehrer _AenderungsAusfuehrer;

		#endregion

		#endregion

		#region Constructors

		#region Public Constructors

		/// <summary>
		/// The parameterless constructor wires in the storage-location checker and the default
		/// change executor. The second constructor lets callers inject both.
		/// </summary>
		public LagerplatzaenderungDurchfuehrer()
			: this(new EigenschaftsPrueferLagerplatz(), new AenderungsAusfuehrer())
		{

		}

		public LagerplatzaenderungDurchfuehrer(IEigenschaftsPrueferWerteVergleich eigenschaftsPruefer,
			IAenderungsAusfuehrer aenderungsAusfuehrer)
		{
			_EigenschaftsPruefer = eigenschaftsPruefer;
			_AenderungsAusfuehrer = aenderungsAusfuehrer;
		}

		#endregion

		#endregion

		#region Methods

		#region Public Methods

		public FehlerObjekt Aktualisiere(ServerParameter serverParameter, Int32 keyAgru, Byte keyAaus,
			String alterLagerplatz, String neuerLagerplatz)
		{
			try
			{
				return _Aktualisiere(serverParameter, keyAgru, keyAaus, alterLagerplatz, neuerLagerplatz);
			}
			catch (Exception ex)
			{
				// The user id is only read when serverParameter is non-null, so a null parameter
				// is still logged, with an empty id. The full exception text becomes the returned
				// error.
				LogSchreiber.SchreibeException(ex, serverParameter == null ? String.Empty : serverParameter.UserId, "IPOS");
				return new FehlerObjekt(ex.ToString());
			}
		}

		#endregion

		#region Private Methods

		private FehlerObjekt _Aktualisiere(ServerParameter serverParameter, Int32 keyAgru, Byte keyAaus,
			String alterLagerplatz, String neuerLagerplatz)
		{
			Aenderung aenderung = _ErstelleAenderungFuerLagerplatz(alterLagerplatz, neuerLagerplatz);
			// A null change from the checker means there is nothing to save. An empty FehlerObjekt
			// is returned without calling the executor.
			if (aenderung == null)
			{
				return new FehlerObjekt();
			}

			AenderungsInfo aenderungsInfo = _ErstelleAenderungsinfo();
			return _AenderungsAusfuehrer.Aendere(serverParameter, keyAgru, keyAaus, new List<Aenderung>() { aenderung },
				aenderungsInfo);
		}

		protected Aenderung _ErstelleAenderungFuerLagerplatz(String alterWert, String neuerWert)
		{
			return _EigenschaftsPruefer.Pruefe(alterWert, neuerWert);
		}

		private AenderungsInfo _ErstelleAenderungsinfo()
		{
			// Every storage-location change is sent with Rueckwirkend set and with Etiketten and
			// Karteikarten cleared.
			return new AenderungsInfo()
			{
				Rueckwirkend = true,
				Etiketten = false,
				Karteikarten = false
			};
		}


		#endregion

		#endregion
	}
}
