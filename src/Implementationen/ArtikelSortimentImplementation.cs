namespace Implementationen
{
	using System;
	using System.Collections.Generic;
	using System.Collections.ObjectModel;
	using GlobaleDefinitionen;
	using System.ServiceModel;
	using ElvoNex;
	using ElvoNex.Datenzugriff.Artikelverwaltung;
	using ElvoNex.Datenzugriff;
	using ElvoNex.Implementationen.Artikelverwaltung.Groessengrid;

	/// <summary>
	/// Implementation Service fuer Artikelsortiment.
	/// </summary>
	public class ArtikelSortimentImplementation : ImplementationenBasis<ArtikelSortiment, IArtikelSortimentMapper>, IArtikelSortimentService
	{
		protected IAfskService _AfskImplementation;
		protected IAfsgService _AfsgImplementation;
		

		#region Konstruktoren

		/// <summary>
		/// Standardkonstruktor
		/// </summary>
		public ArtikelSortimentImplementation()
			: base(DatenMapperFabrik.Erzeuge<IArtikelSortimentMapper>())
		{
			_AfskImplementation = new AfskImplementation();
			_AfsgImplementation = new AfsgImplementation();
		}

		/// <summary>
		/// Konstruktor
		/// </summary>
		/// <param name="mapper">Mapper</param>
		public ArtikelSortimentImplementation(IArtikelSortimentMapper mapper)
			: base(mapper)
		{
			_AfskImplementation = new AfskImplementation();
			_AfsgImplementation = new AfsgImplementation();
		}

		/// <summary>
		/// Konstruktor
		/// </summary>
		/// <param name="mapper">Mapper</param>
		/// <param name="afskImplementation">Afsk Implementation</param>
		/// <param name="afsgImplementation">Afsg Implementation</param>
		public ArtikelSortimentImplementation(IArtikelSortimentMapper mapper, IAfskService afskImplementation, IAfsgService afsgImplementation)
			: base(mapper)
		{
			Mapper = mapper;
			_AfskImplementation = afskImplementation;
			_AfsgImplementation = afsgImplementation;
		}

		/// <summary>
		/// Konstruktor
		/// </summary>
		/// <param name="mapper">PLMapper.</param>
		/// <param name="sessionFactory">sessionFactory</param>
		public ArtikelSortimentImplementation(IArtikelSortimentMapper mapper, IDbSessionFactory sessionFactory)
			: base(mapper, sessionFactory)
		{
			_AfskImplementation = new AfskImplementation();
			_AfsgImplementation = new AfsgImplementation();
		}

		#endregion
		
		/// <summary>
		/// Initialisiert den DatenMapper.
		/// </summary>
		/// <param name="dbZugriff">Datenbankzugriff.</param>
		public override void InitialisiereImplementation(IDbZugriff dbZugriff)
		{
			// Mapper and both sub-services get the same database access, so head and positions are
			// written through it.
			Mapper.InitialisiereMapper(dbZugriff);
			_DbZugriff = dbZugriff;
			_AfskImplementation.InitialisiereImplementation(_DbZugriff);
			_AfsgImplementation.InitialisiereImplementation(_DbZugriff);
		}

		/// <summary>
		/// Speichert das uebergebene Artikel-Sortiment in eine zuvor geoeffnete Transaktion
		/// </summary>
		/// <param name="parameter">Serverparameter</param>
		/// <param name="artikelSortiment">Artikelsortiment, das gespeichert werden soll</param>
		/// <returns>Fehlerobjecte</returns>
		[OperationBehavior(Impersonation = ImpersonationOption.Allowed)]
		public FehlerObjekt SpeichereArtikelSortimentInBestehenderTransaktion(ServerParameter parameter, ArtikelSortiment artikelSortiment)
		{
			try
			{
				// The delegate is built and invoked at once with the stored _DbZugriff.
				// InitialisiereImplementation must have run before this.
				return _SpeichereArtikelsortimentInTransaktion(parameter, artikelSortiment)(_DbZugriff);
			}
			catch (Exception e)
			{
                // parameter may be null here, in which case the log gets an empty user id.
                LogSchreiber.SchreibeException(e, parameter == null ? string.Empty : parameter.UserId, "IPOS");
				// Exceptions do not reach the caller. The caller only sees UnerwarteterFehler, and
				// the details are only in the log.
				return new FehlerObjekt(FehlerNummer.UnerwarteterFehler);
			}
		}

		/// <summary>
		/// Speichert das uebergebene Artikelsortiment in eine Transaktion
		/// </summary>
		/// <param name="parameter">Serverparameter</param>
		/// <param name="artikelSortiment">zu speicherndes Artikelsortiment</param>
		/// <returns>Funktion, die das Artikelsortiment in einer Transaktion speichert und ein Fehlerobject zurueckgibt</returns>
		protected Func<IDbZugriff, FehlerObjekt> _SpeichereArtikelsortimentInTransaktion(ServerParameter parameter, ArtikelSortiment artikelSortiment)
		{
			return delegate(IDbZugriff dbZugriff)
			{
				// The head is saved first. The positions are saved even if the head reported
				// errors, and their errors are appended to the head's error object.
				FehlerObjekt fehler = _SpeichereKopf(artikelSortiment, parameter, dbZugriff);
				_SpeicherePositionen(parameter, dbZugriff, artikelSortiment.Positionen, fehler);

				return fehler;
			};
		}

		private FehlerObjekt _SpeichereKopf(ArtikelSortiment artikelSortiment, ServerParameter serverParameter, IDbZugriff dbZugriff)
		{
			return _AfskImplementation.Speichere(serverParameter, artikelSortiment.Kopf);
		}

		private void _SpeicherePositionen(ServerParameter parameter, IDbZugriff dbZugriff, ObservableCollection<Afsg> positionen, FehlerObjekt fehler)
		{
			// Only the error messages of the list result are carried over into fehler.
			fehler.Fehlermeldungen.AddRange(_AfsgImplementation.SpeichereListe(parameter, positionen).Fehlermeldungen);
		}
	}
}
