/*
 * Exposes article saving in several variants, copying, deletion, and price and marketplace queries
 * over WCF. The property and InitialisiereImplementation carry no [OperationContract], so only
 * code that holds the implementation can reach them.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ServiceModel;
using ElvoNex.Datenzugriff;

namespace GlobaleDefinitionen
{
    /// <summary>
    /// Die Artikel (agru mit aaus). Die Implementation traegt [OperationBehavior], darum erbt der Vertrag nicht
    /// von IImplementation&lt;Artikel&gt; und nennt die Operationen, die Aufrufer brauchen, selbst.
    /// </summary>
    [ServiceContract]
    public interface IArtikelService
    {
        /// <summary>
        /// WCF does not publish properties as operations, so only in-process code can read or set
        /// this flag.
        /// </summary>
        bool StandardwerteIgnorieren { get; set; }

        void InitialisiereImplementation(IDbZugriff dbZugriff);

        [OperationContract]
        ObservableCollection<Artikel> HoleAlleFuerFilter(ServerParameter parameter, IList<Filterkriterium> filterkriterien);

        /// <summary>
        /// The only save variant that returns a ListenArtikel; the others return a FehlerObjekt.
        /// </summary>
        [OperationContract]
        ListenArtikel SpeichereArtikel(ServerParameter parameter, Artikel element);

        [OperationContract]
        VerkaufsErfassung HoleArtikelpreiseFuer(ServerParameter parameter, ArtikelSuche artikel, GroesseSuche groesse, int keyFili, DateTime abDatum);

        /// <summary>
        /// keyAaus is an int here, while the other members take it as a byte.
        /// </summary>
        [OperationContract]
        bool IstArtikelInPreisAktion(ServerParameter serverParameter, int keyAgru, int keyAaus, DateTime pruefDatum);

        [OperationContract]
        IList<Mapl> HoleAktiveMarktplaetzeFuerDieArtikel(ServerParameter parameter, string kontext, string spaltenDefinition, IList<int> keyAgruListe);

        /// <summary>
        /// Takes the same arguments as the Speichere overload below, including the open order
        /// positions.
        /// </summary>
        [OperationContract]
        FehlerObjekt SpeichereArtikelUndAktualisierePreiseDerBestellpositionen(ServerParameter parameter, Artikel element, IList<OffeneArtikelAuftragsPosition> offeneAuftragsPositionen);

        /// <summary>
        /// Published under the WCF name SpeichereMitOffenenAuftragsPositionen, so clients see that
        /// name and not Speichere.
        /// </summary>
        [OperationContract(Name = "SpeichereMitOffenenAuftragsPositionen")]
        FehlerObjekt Speichere(ServerParameter parameter, Artikel element, IList<OffeneArtikelAuftragsPosition> offeneAuftragsPositionen);

        [OperationContract]
        FehlerObjekt SpeichereArtikelUndAendereungen(ServerParameter parameter, Artikel element);

        [OperationContract]
        string HoleZuletztBearbeitetenArtikel(ServerParameter parameter);

        /// <summary>
        /// Both copy variants return an int; KopiereArtikelMitDispos also takes a DispoInfo.
        /// </summary>
        [OperationContract]
        int KopiereArtikel(ServerParameter parameter, Artikeldaten artikeldaten);

        [OperationContract]
        int KopiereArtikelMitDispos(ServerParameter parameter, Artikeldaten artikeldaten, DispoInfo dispoInfo);

        [OperationContract]
        FehlerObjekt LoescheArtikel(ServerParameter parameter, int agruKeyAgru);

        /// <summary>
        /// Has the same parameter types as the operations of this name on IArtikelpreiseService and
        /// IAvwArtikelService.
        /// </summary>
        [OperationContract]
        IList<DateTime> HoleAlleDatumswerteVonZukuenftigenPreisen(ServerParameter serverparameter, int keyAgru, byte keyAaus);
    }
}
