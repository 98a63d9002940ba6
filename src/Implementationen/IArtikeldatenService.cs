/*
 * Declares the article data service contract. Fetching operations return an ObservableCollection
 * of Artikel, and saving and deleting operations report through a FehlerObjekt.
 * InitialisiereImplementation hands an IDbZugriff to the implementation and, apart from the
 * StandardwerteIgnorieren property, is the only member that takes no ServerParameter. Further
 * operations cover Ambm records, searching and future price dates.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ServiceModel;

using GlobaleDefinitionen;

namespace Implementationen
{
	public interface IArtikeldatenService
	{
		/// <summary>
		/// A settable flag with no attribute; nothing in the contract says which operations read
		/// it.
		/// </summary>
		bool StandardwerteIgnorieren { get; set; }

		/// <summary>
		/// Lets the operation run under the caller's impersonated identity when the client allows
		/// it; the same attribute recurs on every method but one.
		/// </summary>
		[OperationBehavior(Impersonation = ImpersonationOption.Allowed)]
		ObservableCollection<Artikel> HoleAlleFuerFilter(ServerParameter parameter, IList<Filterkriterium> filterkriterien);

		[OperationBehavior(Impersonation = ImpersonationOption.Allowed)]
		ObservableCollection<Artikel> HoleAlle(ServerParameter parameter);

		[OperationBehavior(Impersonation = ImpersonationOption.Allowed)]
		ObservableCollection<Artikel> HoleKurzliste(ServerParameter parameter);

		[OperationBehavior(Impersonation = ImpersonationOption.Allowed)]
		FehlerObjekt Speichere(ServerParameter parameter, Artikel element);

		/// <summary>
		/// Same as the single-article Speichere, but also receives the open order positions that
		/// belong to the article.
		/// </summary>
		[OperationBehavior(Impersonation = ImpersonationOption.Allowed)]
		FehlerObjekt Speichere(ServerParameter parameter, Artikel element, IList<OffeneArtikelAuftragsPosition> offeneAuftragsPositionen);

		[OperationBehavior(Impersonation = ImpersonationOption.Allowed)]
		FehlerObjekt SpeichereOderAktualisiere(ServerParameter parameter, Artikel element, IList<Filterkriterium> filterkriterien);

		[OperationBehavior(Impersonation = ImpersonationOption.Allowed)]
		FehlerObjekt Loesche(ServerParameter parameter, Artikel element);

		[OperationBehavior(Impersonation = ImpersonationOption.Allowed)]
		FehlerObjekt LoescheFuerFilter(ServerParameter parameter, IList<Filterkriterium> filterkriterien);

		/// <summary>
		/// The caller sets an upper bound on hits through maximaleAnzahlTreffer.
		/// </summary>
		[OperationBehavior(Impersonation = ImpersonationOption.Allowed)]
		ObservableCollection<Artikel> HoleSuchergebnis(ServerParameter parameter, string suchText, int maximaleAnzahlTreffer);

        [OperationBehavior(Impersonation = ImpersonationOption.Allowed)]
        void InitialisiereImplementation(ElvoNex.Datenzugriff.IDbZugriff dbZugriff);

        /// <summary>
        /// Unlike the other save operations, it returns a ListenArtikel rather than a FehlerObjekt.
        /// </summary>
        [OperationBehavior(Impersonation = ImpersonationOption.Allowed)]
        ListenArtikel SpeichereArtikel(ServerParameter parameter, Artikel element);

		[OperationBehavior(Impersonation = ImpersonationOption.Allowed)]
		FehlerObjekt SpeichereArtikelUndAktualisierePreiseDerBestellpositionen(
			ServerParameter parameter, Artikel element, IList<OffeneArtikelAuftragsPosition> offeneAuftragsPositionen);

		[OperationBehavior(Impersonation = ImpersonationOption.Allowed)]
		string HoleZuletztBearbeitetenArtikel(ServerParameter parameter);

		[OperationBehavior(Impersonation = ImpersonationOption.Allowed)]
		FehlerObjekt SpeichereArtikelUndAendereungen(ServerParameter parameter, Artikel element);

		/// <summary>
		/// The article is addressed by the pair keyAgru (int) and keyAaus (byte); the same pair
		/// recurs in HoleAmbms.
		/// </summary>
		[OperationBehavior(Impersonation = ImpersonationOption.Allowed)]
		IList<System.DateTime> HoleAlleDatumswerteVonZukuenftigenPreisen(ServerParameter serverparameter, int keyAgru, byte keyAaus);

		/// <summary>
		/// The only method here without the OperationBehavior attribute, so no impersonation
		/// setting is declared for it.
		/// </summary>
		ObservableCollection<Artikel> HoleAlleFuerFilterUndErweitereArtikelDaten(ServerParameter parameter, IList<Filterkriterium> filterkriterien);

		[OperationBehavior(Impersonation = ImpersonationOption.Allowed)]
		FehlerObjekt SpeichereAmbm(ServerParameter parameter, Ambm element);

		[OperationBehavior(Impersonation = ImpersonationOption.Allowed)]
		FehlerObjekt LoescheAmbm(ServerParameter parameter, Ambm element);

		/// <summary>
		/// The result is narrowed by three keys: keyAgru, keyAaus and keyLief.
		/// </summary>
		[OperationBehavior(Impersonation = ImpersonationOption.Allowed)]
		IList<Ambm> HoleAmbms(ServerParameter parameter, int keyAgru, byte keyAaus, int keyLief);
	}
}
