/*
 * Fills two derived lists of a PmaArtikellisteReport from its Positionen, in this order. First it
 * groups the rows per branch and price pair into PositionenGruppiert. For each group it sums the
 * quantity and splits the combined Sortiment text into chunks of at most 77 characters. Then it
 * fills PositionenNachArtikelGruppiert according to Kopf.pmak_artikelanzeige_gruppierung. Both
 * passes reuse and change the first position object of each group in place instead of creating new
 * rows.
 */
namespace Implementationen
{
    using System.Linq;

    using GlobaleDefinitionen;
    using GlobaleDefinitionen.Extensions;

    /// <summary>
    /// Der <see cref="PmaReportArtikelGruppierer"/> gruppiert den <see cref="PmaArtikellisteReport"/> Positionen.
    /// </summary>
    public class PmaReportArtikelGruppierer : IPmaReportArtikelGruppierer
    {
        /// <summary>
        /// Turns the combined Sortiment text into the two-line string that is split below.
        /// </summary>
        private readonly ISortimentsErmittler _SortimentsErmittler;

        /// <summary>
        /// Initialisiert die <see cref="PmaReportArtikelGruppierer"/> Klasse.
        /// </summary>
        public PmaReportArtikelGruppierer()
            : this(new SortimentsErmittler())
        {
        }

        /// <summary>
        /// Initialisiert eine neue Instanz der <see cref="PmaReportArtikelGruppierer"/> Klasse.
        /// </summary>
        /// <param name="sortimentsErmittler">
        /// Der Sortiments Ermittler.
        /// </param>
        public PmaReportArtikelGruppierer(ISortimentsErmittler sortimentsErmittler)
        {
            this._SortimentsErmittler = sortimentsErmittler;
        }

        /// <inheritdoc />
        public void Gruppiere(PmaArtikellisteReport report)
        {
            this._GruppiereMengenUndSummenNachFiliale(report);
            this._GruppiereNachArtikel(report);
        }

        /// <summary>
        /// Gruppiert die Mengen und Summen nach Filiale.
        /// </summary>
        /// <param name="report">
        /// Die Artikelliste.
        /// </param>
        private void _GruppiereMengenUndSummenNachFiliale(PmaArtikellisteReport report)
        {
            // One row per KeyAgru, FilialNr, AlterPreis and NeuerPreis; the group's first position
            // stands for the whole group.
            foreach (var gruppierter in report.Positionen.GroupBy(x => new { x.KeyAgru, x.FilialNr, x.AlterPreis, x.NeuerPreis }))
            {
                var einzelnePosition = gruppierter.First();

                // A group whose first row has no Sortiment is skipped entirely: it is neither
                // counted in AnzahlArtikel nor added to PositionenGruppiert.
                if (string.IsNullOrEmpty(einzelnePosition.Sortiment))
                {
                    continue;
                }
                
                string sortiment1 = string.Empty;
                string sortiment2 = string.Empty;

                string sortiment3 = string.Empty;
                string sortiment1Zwei = string.Empty;

                string sortiment3Zwei = string.Empty;
                string sortiment4 = string.Empty;

                einzelnePosition.FilialMenge = gruppierter.Sum(x => x.Menge);

                // Appends the Sortiment text of every row whose PosRef differs from the first
                // row's; rows sharing that PosRef, the first row included, add nothing.
                foreach (var position in gruppierter)
                {
                    if (einzelnePosition.PosRef != position.PosRef)
                    {
                        einzelnePosition.Sortiment += position.Sortiment;  
                    }
                }

                var sortimentUngeteilt = this._SortimentsErmittler.ErstelleSortimentString(einzelnePosition.Sortiment);

                // The result is split on '\r' into a first and a second line, and the "\n" left at
                // the start of the second line is removed.
                var sortimente = sortimentUngeteilt.Split(new[] { '\r' });

                sortimente[1] = sortimente[1].Replace("\n", "");

                // Both lines are cut at the same offsets: characters 0 to 76 go to Sortiment, 77
                // to 153 to Sortiment2, and 154 to 230 to Sortiment3; anything further is dropped.
                // For example, a 200-character first line gives chunks of 77, 77 and 46
                // characters.
                sortiment1 = sortimente[0].Left(77);
                sortiment2 = sortimente[1].Left(77);

                if (sortimente[0].Length > 77)
                {
                    sortiment3 = sortimente[0].Substring(77);
                    sortiment4 = sortimente[1].Substring(77);

                    if (sortiment3.Length > 77)
                    {
                        sortiment3 = sortimente[0].Substring(77, 77);
                        sortiment4 = sortimente[1].Substring(77, 77);
                    }
                }

                if (sortimente[0].Length > 154)
                {
                    sortiment1Zwei = sortimente[0].Substring(154);
                    sortiment3Zwei = sortimente[1].Substring(154);

                    if (sortiment1Zwei.Length > 77)
                    {
                        sortiment1Zwei = sortimente[0].Substring(154, 77);
                        sortiment3Zwei = sortimente[1].Substring(154, 77);
                    }
                }

                // Sortiment is overwritten with the first chunk of each line, joined by CRLF.
                einzelnePosition.Sortiment = sortiment1 + "\r\n" + sortiment2;

                // Sortiment2 and Sortiment3 are set only when their chunk exists; otherwise they
                // keep their previous value.
                if (!string.IsNullOrEmpty(sortiment3))
                {
                    einzelnePosition.Sortiment2 = sortiment3 + "\r\n" + sortiment4;
                }

                if (!string.IsNullOrEmpty(sortiment1Zwei))
                {
                    einzelnePosition.Sortiment3 = sortiment1Zwei + "\r\n" + sortiment3Zwei;
                }

                // Counts one for each group that is kept.
                report.AnzahlArtikel = report.AnzahlArtikel + 1;
                report.PositionenGruppiert.Add(einzelnePosition);
            }
        }

        /// <summary>
        /// Gruppiert die Positionen nach Artikel.
        /// </summary>
        /// <param name="report">
        /// Die Artikelliste.
        /// </param>
        private void _GruppiereNachArtikel(PmaArtikellisteReport report)
        {
            // Mode 1 or lower means no grouping: each row's own Menge is copied, and the list
            // assigned is the Positionen list object itself. A mode above 3 leaves
            // PositionenNachArtikelGruppiert unchanged.
            if (report.Kopf.pmak_artikelanzeige_gruppierung <= 1)
            {
                foreach (var position in report.Positionen)
                {
                    position.GruppierungsMenge = position.Menge;
                }

                report.PositionenNachArtikelGruppiert = report.Positionen;
            }
            else if (report.Kopf.pmak_artikelanzeige_gruppierung == 2)
            {
                // Keeps the first row per Mandant, KeyAgru, KeyAaus and PosRef. Its quantity sums
                // all rows with the same KeyAgru, KeyAaus and PosRef. For example, rows with
                // PosRef 1, 1 and 2 and Menge 2, 3 and 5 give two rows with 5 each.
                report.PositionenNachArtikelGruppiert =
                    report.Positionen.GroupBy(art => new { art.Mandant, art.KeyAgru, art.KeyAaus, art.PosRef })
                        .Select(x => x.First()).ToList();

                foreach (var position in report.PositionenNachArtikelGruppiert)
                {
                    position.GruppierungsMenge =
                        report.Positionen.Where(
                            p => p.KeyAgru == position.KeyAgru && p.KeyAaus == position.KeyAaus && p.PosRef == position.PosRef)
                            .Sum(p => p.Menge);
                }
            }
            else if (report.Kopf.pmak_artikelanzeige_gruppierung == 3)
            {
                // Drops PosRef from the key, so the same three rows collapse into one with a
                // GruppierungsMenge of 10.
                report.PositionenNachArtikelGruppiert =
                    report.Positionen.GroupBy(art => new { art.Mandant, art.KeyAgru,  art.KeyAaus })
                        .Select(x => x.First()).ToList();

                foreach (var position in report.PositionenNachArtikelGruppiert)
                {
                    position.GruppierungsMenge =
                        report.Positionen.Where(p => p.KeyAgru == position.KeyAgru && p.KeyAaus == position.KeyAaus)
                            .Sum(p => p.Menge);
                }
            }
        }
    }
}
