/*
 * Works on the agru rows of the current mandant through the mapper. Every lookup filters by
 * agru_mandant plus a key or a number, and every change sets agru_editdat or agru_deldat and hands
 * the row, flagged Geaendert, to the inherited Speichere. Deleting only stamps agru_deldat, so
 * deleted articles stay in the table: the neighbour search skips them, but the number checks still
 * count them. The free-number search combines a LIKE query for the numbers already taken with a
 * loop that counts up.
 */
using System;
using System.Globalization;
using System.Linq;
using ElvoNex.Datenzugriff;
using ElvoNex.Resourcen;
using GlobaleDefinitionen;

namespace Implementationen
{
    /// <summary>Die Grunddaten der Artikel (agru): Eindeutigkeit und naechste freie Artikelnummer eines Mandanten.</summary>
    public class AgruImplementation : ImplementationenBasis<Agru, DatenMapper<Agru>>, IAgruService
    {
        public AgruImplementation() : base(new DatenMapper<Agru>())
        {
        }

        public AgruImplementation(DatenMapper<Agru> mapper, IDbSessionFactory sessionFactory) : base(mapper, sessionFactory)
        {
        }

        public FehlerObjekt AktualisiereEditdat(ServerParameter parameter, int keyAgru)
        {
            var agru = Mapper.HoleAlleFuerFilter(parameter, new[]
            {
                Filterkriterium.FilterkriteriumFuer(Filtertyp.Und, Operator.Gleich, "agru_mandant", parameter.Mandant),
                Filterkriterium.FilterkriteriumFuer(Filtertyp.Und, Operator.Gleich, "agru_key_agru", keyAgru)
            }).FirstOrDefault();
            // A missing article returns a FehlerObjekt with the Kein_Artikel_vorhanden resource
            // text instead of throwing.
            if (agru == null)
            {
                return new FehlerObjekt(StaticsResourcen.Resourcen["Kein_Artikel_vorhanden"]);
            }
            // The timestamp is the local server time from DateTime.Now.
            agru.agru_editdat = DateTime.Now;
            agru.Status = ElementStatus.Geaendert;
            return Speichere(parameter, agru);
        }

        /// <summary>Die Artikelnummern aller Artikel des Mandanten.</summary>
        public System.Collections.Generic.List<string> ErmittleVerwendeteArtikelnummern(ServerParameter parameter)
        {
            // With no deldat filter the list includes deleted articles, and a number held by
            // several rows appears that many times.
            return Mapper.HoleAlleFuerFilter(parameter, new[]
            {
                Filterkriterium.FilterkriteriumFuer(Filtertyp.Und, Operator.Gleich, "agru_mandant", parameter.Mandant)
            }).Select(x => x.agru_anr).ToList();
        }

        /// <summary>Ein geloeschter Artikel bleibt mit seinem Loeschdatum (agru_deldat) stehen.</summary>
        public FehlerObjekt SetzeLoeschkennzeichenFuer(ServerParameter parameter, int keyAgru)
        {
            var agru = Mapper.HoleAlleFuerFilter(parameter, new[]
            {
                Filterkriterium.FilterkriteriumFuer(Filtertyp.Und, Operator.Gleich, "agru_mandant", parameter.Mandant),
                Filterkriterium.FilterkriteriumFuer(Filtertyp.Und, Operator.Gleich, "agru_key_agru", keyAgru)
            }).FirstOrDefault();
            if (agru == null)
            {
                return new FehlerObjekt(StaticsResourcen.Resourcen["Kein_Artikel_vorhanden"]);
            }
            // Only the timestamp is set; the row and its data remain, and AktiviereFuer can clear
            // the timestamp again.
            agru.agru_deldat = DateTime.Now;
            agru.Status = ElementStatus.Geaendert;
            return Speichere(parameter, agru);
        }

        /// <summary>Ein geloeschter Artikel wird wieder aktiv: sein Loeschdatum (agru_deldat) faellt weg.</summary>
        public FehlerObjekt AktiviereFuer(ServerParameter parameter, int keyAgru)
        {
            // The lookup has no deldat filter, so it finds the deleted row it is meant to
            // reactivate.
            var agru = HoleArtikelFuer(parameter, keyAgru);
            if (agru == null)
            {
                return new FehlerObjekt(StaticsResourcen.Resourcen["Kein_Artikel_vorhanden"]);
            }
            agru.agru_deldat = null;
            agru.Status = ElementStatus.Geaendert;
            return Speichere(parameter, agru);
        }

        /// <summary>Der nicht geloeschte Artikel mit dem naechsten Schluessel nach keyAgru, sonst der davor; keiner: null.</summary>
        public Agru ErmittleNaechstenArtikelFuer(ServerParameter parameter, int keyAgru)
        {
            // The query leaves out deleted articles and keyAgru itself; the ordering happens in
            // memory.
            var artikel = Mapper.HoleAlleFuerFilter(parameter, new[]
            {
                Filterkriterium.FilterkriteriumFuer(Filtertyp.Und, Operator.Gleich, "agru_mandant", parameter.Mandant),
                Filterkriterium.FilterkriteriumFuer(Filtertyp.Und, Operator.IstNull, "agru_deldat"),
                Filterkriterium.FilterkriteriumFuer(Filtertyp.Und, Operator.Ungleich, "agru_key_agru", keyAgru)
            });
            // E.g. with live keys 3, 5 and 9: keyAgru 5 gives 9 and keyAgru 9 gives 5; the result
            // is null only when no other live article exists.
            return artikel.Where(x => x.agru_key_agru > keyAgru).OrderBy(x => x.agru_key_agru).FirstOrDefault()
                   ?? artikel.Where(x => x.agru_key_agru < keyAgru).OrderByDescending(x => x.agru_key_agru).FirstOrDefault();
        }

        /// <summary>Die Grunddaten eines Artikels des Mandanten; keine: null.</summary>
        public Agru HoleArtikelFuer(ServerParameter parameter, int keyAgru)
        {
            return Mapper.HoleAlleFuerFilter(parameter, new[]
            {
                Filterkriterium.FilterkriteriumFuer(Filtertyp.Und, Operator.Gleich, "agru_mandant", parameter.Mandant),
                Filterkriterium.FilterkriteriumFuer(Filtertyp.Und, Operator.Gleich, "agru_key_agru", keyAgru)
            }).FirstOrDefault();
        }

        public bool IstDieArtikelnummerEindeutig(ServerParameter parameter, string artikelnummer)
        {
            // Deleted articles count too, so an article's own current number reports as not
            // unique.
            return !Mapper.HoleAlleFuerFilter(parameter, new[]
            {
                Filterkriterium.FilterkriteriumFuer(Filtertyp.Und, Operator.Gleich, "agru_mandant", parameter.Mandant),
                Filterkriterium.FilterkriteriumFuer(Filtertyp.Und, Operator.Gleich, "agru_anr", artikelnummer)
            }).Any();
        }

        /// <summary>
        /// Zaehlt die Nummer an startIndex (laenge Stellen) hoch, bis die Artikelnummer beim Mandanten frei ist.
        /// </summary>
        public string ErmittleNaechsteFreieArtikelnummer(ServerParameter parameter, string artikelnummer, int startIndex, int laenge)
        {
            // startIndex counts from 1 and must be at least 1, or Substring throws.
            startIndex -= 1; // wie ArtikelnummerVerwalter.ErmittleStartPositionVon: ab 1 gezaehlt
            var vorne = artikelnummer.Substring(0, startIndex);
            // The part after the counter, which is empty when the number ends within the counter.
            var hinten = artikelnummer.Length > startIndex + laenge ? artikelnummer.Substring(startIndex + laenge) : string.Empty;
            // In LIKE "_" matches any single character, so this loads every number with the same
            // prefix and suffix; e.g. AB0042X with startIndex 3 and laenge 4 gives the pattern
            // AB____X.
            var belegt = Mapper.HoleAlleFuerFilter(parameter, new[]
            {
                Filterkriterium.FilterkriteriumFuer(Filtertyp.Und, Operator.Gleich, "agru_mandant", parameter.Mandant),
                Filterkriterium.FilterkriteriumFuer(Filtertyp.Und, Operator.Like, "agru_anr", vorne + new string('_', laenge) + hinten)
            }).Select(x => x.agru_anr).ToList();
            int nummer;
            // Counter text that does not parse leaves nummer at 0, so the search starts at 1; a
            // counter cut short by the end of the string is parsed as far as it goes.
            int.TryParse(artikelnummer.Substring(startIndex, Math.Min(laenge, artikelnummer.Length - startIndex)), out nummer);
            // The loop stops once a candidate needs more than laenge digits, e.g. after 9999 for
            // laenge 4.
            for (var kandidat = nummer + 1; kandidat.ToString(CultureInfo.InvariantCulture).Length <= laenge; kandidat++)
            {
                // Candidates are zero-padded to the field width, so 43 becomes AB0043X in the
                // example.
                var neueArtikelnummer = vorne + kandidat.ToString(CultureInfo.InvariantCulture).PadLeft(laenge, '0') + hinten;
                if (!belegt.Contains(neueArtikelnummer))
                {
                    return neueArtikelnummer;
                }
            }
            // Reached only when every candidate up to the largest value that fits the width is
            // taken.
            throw new InvalidOperationException(StaticsResourcen.Resourcen["KeineWeitereLaufendeNummerMehrFrei"]);
        }
    }
}
