/*
 * Answers article number requests over WCF. Each call loads all Arau entries for the caller's
 * server parameters, builds a new article number handler from them and passes the request on to
 * it. Both operations first reject a null parameter, then rebuild the handler, so the field holds
 * only the handler from the latest call. The information lookup catches and logs every exception
 * and returns null, while the number lookup lets exceptions reach the caller.
 */
namespace ElvoNex.Implementationen.Artikelverwaltung
{
	using System;
	using System.Collections.ObjectModel;
	using System.ServiceModel;
	using System.ServiceModel.Activation;
	using global::Implementationen;
	using global::GlobaleDefinitionen;

	[ServiceBehavior(IncludeExceptionDetailInFaults = true)]
	[AspNetCompatibilityRequirements(RequirementsMode = AspNetCompatibilityRequirementsMode.Allowed)]
	public class ArtikelnummerVerwalterImplementation : IArtikelnummerVerwalterService
	{
		private readonly IArauService _ArauService;

		private IArtikelnummerVerwalter _ArtikelnummerVerwalter;

		/// <summary>
		/// Uses ArauImplementation as the default source of Arau entries.
		/// </summary>
		public ArtikelnummerVerwalterImplementation() : this(new ArauImplementation())
		{
		}

		public ArtikelnummerVerwalterImplementation(IArauService arauService)
		{
			_ArauService = arauService;
		}

		[OperationBehavior(Impersonation = ImpersonationOption.Allowed)]
		public ArtikelnummerInformation ErmittleArtikelnummerInformationenAus(ServerParameter parameter, Artikel artikel)
		{
			try
			{
				_PruefeServerparameter(parameter);
				_ErzeugeArtikelnummerVerwalter(parameter);

				return _ArtikelnummerVerwalter.ErmittleArtikelnummerInformationenAus(parameter, artikel);
			}
			catch (Exception e)
			{
                // Logs with the user id, or with an empty string when parameter is null; execution
                // then falls through to return null.
                LogSchreiber.SchreibeException(e, parameter == null ? string.Empty : parameter.UserId, "IPOS");
			}

			return null;
		}

		[OperationBehavior(Impersonation = ImpersonationOption.Allowed)]
		public string ErmittleArtikelnummerAus(ServerParameter parameter, Artikel artikel, bool lfdNrBeiArtikelnrAenderungZuruecksetzen)
		{
			_PruefeServerparameter(parameter);
			_ErzeugeArtikelnummerVerwalter(parameter);

			return _ArtikelnummerVerwalter.ErmittleArtikelnummerAus(parameter, artikel, lfdNrBeiArtikelnrAenderungZuruecksetzen);
		}

		private void _ErzeugeArtikelnummerVerwalter(ServerParameter parameter)
		{
			ObservableCollection<Arau> aufbau = _ArauService.HoleAlle(parameter);
			_ArtikelnummerVerwalter = _ErzeugeArtikelnummerVerwalter(aufbau);
			// The flag is set again on every call because the handler is replaced each time.
			_ArtikelnummerVerwalter.BeiFehlerInIlogSchreiben = false;
		}

		/// <summary>
		/// Virtual so a subclass can supply another IArtikelnummerVerwalter built from the loaded
		/// entries.
		/// </summary>
		protected virtual IArtikelnummerVerwalter _ErzeugeArtikelnummerVerwalter(ObservableCollection<Arau> aufbau)
		{
			return new global::ElvoNex.Implementationen.Artikelverwaltung.ArtikelnummerVerwalter(aufbau);
		}

		private void _PruefeServerparameter(ServerParameter serverParameter)
		{
			if (serverParameter == null)
			{
				throw new ArgumentNullException("serverParameter");
			}
		}
	}
}
