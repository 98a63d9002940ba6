/*
 * Builds the FEDAS part of an article number from four Grunddaten fields, and describes a Fedas
 * record as a list of property entries. _ErstelleEigenschaftsinformation turns each level of the
 * record into an EigenschaftsInformation and joins the four level values into one code. It then
 * asks the injected IWarengruppeFuerFedasSetzer for a matching Warengruppe entry, which is
 * appended when one is found. _ErmittleArtikelnummerBestandteil pads each trimmed level to a fixed
 * width.
 */
using System;
using System.Collections.Generic;
using GlobaleDefinitionen;
using Implementationen;

namespace ElvoNex.Implementationen.Artikelverwaltung
{
    public class ArtikelnummerBestandteilFedas : ArtikelnummerBestandteilBasis<Fedas>, IArtikelnummerBestandteil
    {
        /// <summary>
        /// Resolves a joined FEDAS code to an extra Warengruppe entry; only
        /// _FuegeWarengruppenInformationHinzuFuer uses it.
        /// </summary>
        private readonly IWarengruppeFuerFedasSetzer _WarengruppeFuerFedasSetzer;

        public ArtikelnummerBestandteilFedas()
            : this(new FedasImplementation(), new WarengruppeFuerFedasSetzer())
        {
        }

        public ArtikelnummerBestandteilFedas(IImplementation<Fedas> service, IWarengruppeFuerFedasSetzer warengruppeFuerFedasSetzer) : base(service)
        {
            _WarengruppeFuerFedasSetzer = warengruppeFuerFedasSetzer;
            _Feldname = "FEDAS";
        }

        protected override bool _SindArtikelEigenschaftenEingetragen(Artikel artikel)
        {
            // Only agru_fkat is tested. The other three levels may be null, and they are then
            // replaced by spaces when the part is built.
            return artikel.Grunddaten != null && String.IsNullOrEmpty(artikel.Grunddaten.agru_fkat) == false;
        }

        protected override IList<EigenschaftsInformation> _ErstelleEigenschaftsinformation(Fedas abbildung)
        {
            // Null names or values on the record become empty strings, so no entry and no part of
            // the joined code below holds a null.
            EigenschaftsInformation fedasKategorieinformation = new EigenschaftsInformation()
            {
                Bezeichnung = abbildung.FkatBezeichnung ?? String.Empty,
                Wert = abbildung.FkatWert ?? String.Empty,
                Artikeleigenschaft = Artikeleigenschaft.fedasKategorie
            };
            EigenschaftsInformation fedasErlebnisinformation = new EigenschaftsInformation()
            {
                Bezeichnung = abbildung.FerlBezeichnung ?? String.Empty,
                Wert = abbildung.FerlWert ?? String.Empty,
                Artikeleigenschaft = Artikeleigenschaft.fedasErlebnis
            };
            EigenschaftsInformation fedasHauptproduktInformation = new EigenschaftsInformation()
            {
                Bezeichnung = abbildung.FhptBezeichnung ?? String.Empty,
                Wert = abbildung.FhptWert ?? String.Empty,
                Artikeleigenschaft = Artikeleigenschaft.fedasHauptprodukt
            };
            EigenschaftsInformation fedasUntergruppeInformation = new EigenschaftsInformation()
            {
                Bezeichnung = abbildung.FuntBezeichnung ?? String.Empty,
                Wert = abbildung.FuntWert ?? String.Empty,
                Artikeleigenschaft = Artikeleigenschaft.fedasUntergruppe
            };

            EigenschaftsInformation fedasTextinformation = new EigenschaftsInformation()
            {
                Bezeichnung = abbildung.FtextBezeichnung ?? String.Empty,
                Wert = abbildung.FuntWert ?? String.Empty,
                Artikeleigenschaft = Artikeleigenschaft.fedasText
            };

            List<EigenschaftsInformation> fedasInformationen = new List<EigenschaftsInformation>(){ fedasKategorieinformation, fedasErlebnisinformation,fedasHauptproduktInformation, fedasUntergruppeInformation, fedasTextinformation};
            // The text entry is left out of the code. For example, Kategorie 3, Erlebnis 5,
            // Hauptprodukt 12 and Untergruppe 4 give the code 35124.
            String fedasWert = fedasKategorieinformation.Wert + fedasErlebnisinformation.Wert + fedasHauptproduktInformation.Wert + fedasUntergruppeInformation.Wert;
            _FuegeWarengruppenInformationHinzuFuer(fedasWert, fedasInformationen);
            
            return fedasInformationen;
        }

        private void _FuegeWarengruppenInformationHinzuFuer(string fedas, List<EigenschaftsInformation> fedasInformationen)
        {
            // Passes the base class's _Parameter along with the code. A null result adds nothing,
            // so the list then holds only the five FEDAS entries.
            EigenschaftsInformation warengruppenInformation = _WarengruppeFuerFedasSetzer.ErmittleWarengruppenInformationFuer(_Parameter, fedas);
            if (warengruppenInformation != null)
                fedasInformationen.Add(warengruppenInformation);
        }

        protected override String _ErmittleArtikelnummerBestandteil(ServerParameter serverParameter, Artikel artikel)
        {
            // The widths are 1, 2, 2 and 1. A null level becomes that many spaces, a short level
            // is padded with _Platzhalter, and a longer level is kept whole because PadRight never
            // cuts. Example: fkat 3, ferl 5, fhpt 12 and funt null give 3, then 5 plus one
            // _Platzhalter, then 12, then a space.
            String fedas = artikel.Grunddaten.agru_fkat == null ? " " : artikel.Grunddaten.agru_fkat.Trim().PadRight(1, _Platzhalter);
            fedas += artikel.Grunddaten.agru_ferl == null ? "  " : artikel.Grunddaten.agru_ferl.Trim().PadRight(2, _Platzhalter);
            fedas += artikel.Grunddaten.agru_fhpt == null ? "  " : artikel.Grunddaten.agru_fhpt.Trim().PadRight(2, _Platzhalter);
            fedas += artikel.Grunddaten.agru_funt == null ? " " : artikel.Grunddaten.agru_funt.Trim().PadRight(1, _Platzhalter);
            return fedas;
        }
    }
}
