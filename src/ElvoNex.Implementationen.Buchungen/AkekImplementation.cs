/*
 * Reads and writes supplier purchase conditions (akek) through the generic implementation base and
 * its mapper. Reading builds a filter in which optional dimensions match either an empty column or
 * the given value, then derives the order and article discounts from the rows found. Writing goes
 * through _FuehreAus, which either reuses a connection set by InitialisiereImplementation or opens
 * a transaction and binds the mapper to it. _Speichere then decides per condition, by its Status
 * and key, whether to delete, create with a new key and running number, or update.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using ElvoNex.Datenzugriff;
using GlobaleDefinitionen;
using Implementationen;

namespace ElvoNex.Implementationen.Buchungen
{
    /// <summary>
    /// Die Einkaufskonditionen (akek): lesen fuer eine Rabattkalkulation oder fuer Zuordnungen (akez), speichern.
    /// Schreibt in der Transaktion von InitialisiereImplementation, sonst in einer eigenen.
    /// </summary>
    public class AkekImplementation : ImplementationenBasis<Akek, IAkekMapper>, IAkekService
    {
        /// <summary>
        /// Discount-type keys (akek_key_raba) for the order-level and article-level additional
        /// discounts. Both reading and writing of additional discounts rely on exactly these two
        /// values.
        /// </summary>
        private const int _RabaAuftragsrabatt = 1;
        private const int _RabaArtikelrabatt = 2;

        public AkekImplementation() : base(new AkekMapper())
        {
        }

        public AkekImplementation(IAkekMapper mapper, IDbSessionFactory sessionFactory) : base(mapper, sessionFactory)
        {
        }

        /// <summary>
        /// Rejects null arguments, then loads every matching condition and returns it together with
        /// the additional discounts derived from the same list.
        /// </summary>
        public ErweiterteRabattParameter HoleRabattkalkulationFuer(ServerParameter parameter, KonditionFilterParameter filterParameter)
        {
            if (parameter == null) throw new ArgumentNullException("parameter");
            if (filterParameter == null) throw new ArgumentNullException("filterParameter");
            var konditionen = Mapper.HoleAlleFuerFilter(parameter, _ErstelleFilterFuer(parameter, filterParameter)).ToList();
            // RabattArtNr mirrors akek_key_raba on every loaded row, the same pairing _Speichere
            // sets on saved rows.
            konditionen.ForEach(x => x.RabattArtNr = x.akek_key_raba);
            return new ErweiterteRabattParameter
            {
                KeyLief = filterParameter.KeyLief,
                AkekListe = konditionen,
                Zusatzrabatte = _ErmittleZusatzrabatteAus(konditionen)
            };
        }

        public List<Akek> HoleFuerZuordnungen(ServerParameter parameter, IList<int> keyAkezListe)
        {
            return Mapper.HoleFuerZuordnungen(parameter, keyAkezListe);
        }

        public ObservableCollection<Akek> HoleLieferantenKonditionen(ServerParameter parameter, IList<Filterkriterium> filterkriterien)
        {
            return HoleAlleFuerFilter(parameter, filterkriterien);
        }

        /// <summary>
        /// A null discount set is a no-op success. Both writes below share one _FuehreAus call, and
        /// any exception is logged and returned as its message.
        /// </summary>
        public FehlerObjekt SpeichereZusatzrabatte(ServerParameter parameter, int keyLief, int keyAgru, int bestellNr, ErweiterteZusatzrabatte zusatzrabatte)
        {
            if (zusatzrabatte == null)
            {
                return new FehlerObjekt();
            }
            try
            {
                _FuehreAus(db =>
                {
                    // Example: bestellNr 17 and keyAgru 0 write only the order discount. Example:
                    // bestellNr 0 and keyAgru 5 write only the article discount, with an empty
                    // order number.
                    if (bestellNr > 0)
                    {
                        _SpeichereZusatzrabatt(parameter, keyLief, _RabaAuftragsrabatt, null, bestellNr, zusatzrabatte.Auftragsrabatt,
                            zusatzrabatte.SummierungsArtAuftrag == RabattSummierungsArt.Summierung, zusatzrabatte.AuftragsrabattAmAnfang, db);
                    }
                    if (keyAgru > 0)
                    {
                        // With an order number the article discount is tied to both the article
                        // and that order; otherwise it is tied to the article alone.
                        _SpeichereZusatzrabatt(parameter, keyLief, _RabaArtikelrabatt, keyAgru, bestellNr > 0 ? bestellNr : (int?)null, zusatzrabatte.Artikelrabatt,
                            zusatzrabatte.SummierungsArtArtikel == RabattSummierungsArt.Summierung, zusatzrabatte.ArtikelrabattAmAnfang, db);
                    }
                });
                return new FehlerObjekt();
            }
            catch (Exception ex)
            {
                LogSchreiber.SchreibeException(ex, parameter == null ? string.Empty : parameter.UserId, "IPOS");
                return new FehlerObjekt(ex.Message);
            }
        }

        public List<Akek> SpeichereKonditionen(ServerParameter parameter, List<Akek> konditionen)
        {
            var ergebnis = new List<Akek>();
            // The closure assigns the list because _FuehreAus takes an Action and cannot return a
            // value.
            _FuehreAus(db => ergebnis = _Speichere(parameter, konditionen, db));
            return ergebnis;
        }

        /// <summary>
        /// Order and article discounts that were touched, meaning not unchanged, empty or deleted,
        /// are reset to key 0 and status Neu. They are therefore stored as new rows instead of
        /// updating the old ones, while all other conditions pass through unchanged.
        /// </summary>
        public List<Akek> SpeichereKonditionenVonAuftragsbearbeitung(ServerParameter parameter, List<Akek> konditionen)
        {
            foreach (var kondition in (konditionen ?? new List<Akek>()).Where(x => x != null
                         && (x.akek_key_raba == _RabaAuftragsrabatt || x.akek_key_raba == _RabaArtikelrabatt)
                         && x.Status != ElementStatus.Unveraendert && x.Status != ElementStatus.LeereElement && x.Status != ElementStatus.Geloescht))
            {
                kondition.akek_key_akek = 0;
                kondition.Status = ElementStatus.Neu;
            }
            return SpeichereKonditionen(parameter, konditionen);
        }

        /// <summary>
        /// Forces every non-null condition to be inserted as a new row with a fresh key, whatever
        /// its previous status, including Geloescht and LeereElement.
        /// </summary>
        public List<Akek> SpeichereNeueKonditionen(ServerParameter parameter, List<Akek> konditionen)
        {
            foreach (var kondition in (konditionen ?? new List<Akek>()).Where(x => x != null))
            {
                kondition.akek_key_akek = 0;
                kondition.Status = ElementStatus.Neu;
            }
            return SpeichereKonditionen(parameter, konditionen);
        }

        private List<Akek> _Speichere(ServerParameter parameter, IEnumerable<Akek> konditionen, IDbZugriff db)
        {
            var gespeichert = new List<Akek>();
            // Null and empty entries are skipped and do not appear in the returned list.
            foreach (var kondition in (konditionen ?? new List<Akek>()).Where(x => x != null && x.Status != ElementStatus.LeereElement))
            {
                // A deleted condition is removed from the database only if it was ever stored (key
                // not 0); either way it is left out of the result.
                if (kondition.Status == ElementStatus.Geloescht)
                {
                    if (kondition.akek_key_akek != 0)
                    {
                        Mapper.Loesche(parameter, kondition);
                    }
                    continue;
                }
                // A zero key counts as new even when the status says otherwise.
                if (kondition.Status == ElementStatus.Neu || kondition.akek_key_akek == 0)
                {
                    _LegeAn(parameter, kondition, db);
                }
                else if (kondition.Status == ElementStatus.Geaendert)
                {
                    kondition.akek_editor = parameter.Editor;
                    kondition.akek_editdat = DatumsBereitsteller.Jetzt();
                    Mapper.Speichere(parameter, kondition);
                }
                // Every remaining row, whether written or not, leaves as Unveraendert with a
                // nonzero key, so saving the same list a second time writes nothing.
                kondition.Status = ElementStatus.Unveraendert;
                kondition.RabattArtNr = kondition.akek_key_raba;
                gespeichert.Add(kondition);
            }
            return gespeichert;
        }

        private void _LegeAn(ServerParameter parameter, Akek kondition, IDbZugriff db)
        {
            kondition.akek_mandant = parameter.Mandant;
            // The key is drawn from the key generator on the connection passed in, which is the
            // one _FuehreAus runs on.
            kondition.akek_key_akek = new SchluesselGeneratorBasis(db).HoleSchluesselFuer(parameter, "akek");
            // An existing running number is kept; 0 means take the next free one for this
            // supplier.
            if (kondition.akek_lfdnr == 0)
            {
                kondition.akek_lfdnr = _ErmittleNaechsteLfdNr(parameter, kondition.akek_key_lief);
            }
            kondition.akek_editor = parameter.Editor;
            kondition.akek_editdat = DatumsBereitsteller.Jetzt();
            kondition.akek_anlageeditor = parameter.Editor;
            // A creation date that is already set is kept, while the editors and the edit date are
            // always overwritten.
            kondition.akek_anlagedatum = kondition.akek_anlagedatum ?? DatumsBereitsteller.Jetzt();
            kondition.Status = ElementStatus.Neu;
            Mapper.Speichere(parameter, kondition);
        }

        /// <summary>
        /// The next running number is the supplier's highest akek_lfdnr plus one, or 1 when the
        /// supplier has no rows; existing 3 and 7 give 8. The query has no akek_deldat criterion,
        /// so deleted rows count too.
        /// </summary>
        private int _ErmittleNaechsteLfdNr(ServerParameter parameter, int keyLief)
        {
            var vorhandene = Mapper.HoleAlleFuerFilter(parameter, new List<Filterkriterium>
            {
                Filterkriterium.FilterkriteriumFuer(Filtertyp.Und, Operator.Gleich, "akek_mandant", parameter.Mandant),
                Filterkriterium.FilterkriteriumFuer(Filtertyp.Und, Operator.Gleich, "akek_key_lief", keyLief)
            });
            return vorhandene.Any() ? vorhandene.Max(x => x.akek_lfdnr) + 1 : 1;
        }

        private void _SpeichereZusatzrabatt(ServerParameter parameter, int keyLief, int keyRaba, int? keyAgru, int? bestellNr, decimal rabatt, bool additiv, bool anfang, IDbZugriff db)
        {
            // Looks for a live condition (akek_deldat empty) of this supplier and discount type
            // whose article and order number match exactly. A missing value must match an empty
            // column, unlike the read filter, which also accepts empty columns for given values.
            var filter = new List<Filterkriterium>
            {
                Filterkriterium.FilterkriteriumFuer(Filtertyp.Und, Operator.Gleich, "akek_mandant", parameter.Mandant),
                Filterkriterium.FilterkriteriumFuer(Filtertyp.Und, Operator.Gleich, "akek_key_lief", keyLief),
                Filterkriterium.FilterkriteriumFuer(Filtertyp.Und, Operator.Gleich, "akek_key_raba", keyRaba),
                Filterkriterium.FilterkriteriumFuer(Filtertyp.Und, Operator.IstNull, "akek_deldat"),
                keyAgru.HasValue
                    ? Filterkriterium.FilterkriteriumFuer(Filtertyp.Und, Operator.Gleich, "akek_key_agru", keyAgru.Value)
                    : Filterkriterium.FilterkriteriumFuer(Filtertyp.Und, Operator.IstNull, "akek_key_agru"),
                bestellNr.HasValue
                    ? Filterkriterium.FilterkriteriumFuer(Filtertyp.Und, Operator.Gleich, "akek_bestnr", bestellNr.Value)
                    : Filterkriterium.FilterkriteriumFuer(Filtertyp.Und, Operator.IstNull, "akek_bestnr")
            };
            var kondition = Mapper.HoleAlleFuerFilter(parameter, filter).FirstOrDefault();
            // With no existing row a zero discount creates nothing, but an existing row is updated
            // even to 0, so a discount can be cleared this way.
            if (kondition == null)
            {
                if (rabatt == 0)
                {
                    return;
                }
                // A new condition is valid from today's date without time; client, key and running
                // number are filled in later by _LegeAn.
                kondition = new Akek
                {
                    akek_key_lief = keyLief,
                    akek_key_raba = keyRaba,
                    akek_key_agru = keyAgru,
                    akek_bestnr = bestellNr,
                    akek_datum_von = DatumsBereitsteller.Jetzt().Date,
                    Status = ElementStatus.Neu
                };
            }
            else
            {
                kondition.Status = ElementStatus.Geaendert;
            }
            kondition.akek_rabatt = rabatt;
            kondition.akek_additiv = additiv;
            kondition.akek_anfang = anfang;
            // The written condition is always active, so _ErmittleZusatzrabatteAus will find it on
            // the next read.
            kondition.akek_aktiv = true;
            _Speichere(parameter, new[] { kondition }, db);
        }

        /// <summary>
        /// Client, supplier and "not deleted" are required. Article and order number are always
        /// compared as empty-or-equal. Season, product group, order property and delivery date are
        /// added only when they are given, so a missing value does not narrow the result.
        /// </summary>
        private static List<Filterkriterium> _ErstelleFilterFuer(ServerParameter parameter, KonditionFilterParameter filterParameter)
        {
            var filter = new List<Filterkriterium>
            {
                Filterkriterium.FilterkriteriumFuer(Filtertyp.Und, Operator.Gleich, "akek_mandant", parameter.Mandant),
                Filterkriterium.FilterkriteriumFuer(Filtertyp.Und, Operator.Gleich, "akek_key_lief", filterParameter.KeyLief),
                Filterkriterium.FilterkriteriumFuer(Filtertyp.Und, Operator.IstNull, "akek_deldat"),
                _LeerOderGleich("akek_key_agru", filterParameter.KeyAgru),
                _LeerOderGleich("akek_bestnr", filterParameter.BestellNr)
            };
            if (filterParameter.AktuelleSaison > 0)
            {
                filter.Add(_LeerOderGleich("akek_key_sais", filterParameter.AktuelleSaison));
            }
            if (!string.IsNullOrEmpty(filterParameter.Warengruppe))
            {
                filter.Add(_LeerOderGleich("akek_warengrp", filterParameter.Warengruppe));
            }
            if (!string.IsNullOrEmpty(filterParameter.Bestelleigenschaft))
            {
                filter.Add(_LeerOderGleich("akek_beig", filterParameter.Bestelleigenschaft));
            }
            if (filterParameter.Liefertermin.HasValue)
            {
                // Valid-from must be empty or on or before the delivery date, and valid-to empty
                // or on or after it. Example: a condition from an earlier date with no end date
                // matches any later delivery date.
                filter.Add(_LeerOder("akek_datum_von", Operator.KleinerGleich, filterParameter.Liefertermin.Value));
                filter.Add(_LeerOder("akek_datum_bis", Operator.GroesserGleich, filterParameter.Liefertermin.Value));
            }
            return filter;
        }

        private static Filterkriterium _LeerOderGleich(string feld, object wert)
        {
            return _LeerOder(feld, Operator.Gleich, wert);
        }

        /// <summary>
        /// Groups "field is empty" (Oder) with "field compared to value" into one Und-joined
        /// subgroup, so the outer filter accepts rows where this dimension is unset.
        /// </summary>
        private static Filterkriterium _LeerOder(string feld, Operator @operator, object wert)
        {
            return new Filterkriterium
            {
                Filtertyp = Filtertyp.Und,
                FilterListe = new List<Filterkriterium>
                {
                    Filterkriterium.FilterkriteriumFuer(Filtertyp.Oder, Operator.IstNull, feld),
                    Filterkriterium.FilterkriteriumFuer(Filtertyp.Und, @operator, feld, wert)
                }
            };
        }

        /// <summary>Auftragsrabatt (raba 1) und Artikelrabatt (raba 2) der Konditionen, wie BuchungskonditionenAktualisierer sie bildet.</summary>
        private static ErweiterteZusatzrabatte _ErmittleZusatzrabatteAus(IList<Akek> konditionen)
        {
            // Takes the first active row of each type in query order. With no such row, the
            // discount is 0, summed additively and applied at the start.
            var auftragsrabatt = konditionen.FirstOrDefault(k => k.akek_aktiv && k.akek_key_raba == _RabaAuftragsrabatt);
            var artikelrabatt = konditionen.FirstOrDefault(k => k.akek_aktiv && k.akek_key_raba == _RabaArtikelrabatt);
            return new ErweiterteZusatzrabatte
            {
                Auftragsrabatt = auftragsrabatt == null ? 0 : auftragsrabatt.akek_rabatt,
                SummierungsArtAuftrag = auftragsrabatt == null || auftragsrabatt.akek_additiv ? RabattSummierungsArt.Summierung : RabattSummierungsArt.Kettensatz,
                AuftragsrabattAmAnfang = auftragsrabatt == null || auftragsrabatt.akek_anfang,
                Artikelrabatt = artikelrabatt == null ? 0 : artikelrabatt.akek_rabatt,
                SummierungsArtArtikel = artikelrabatt == null || artikelrabatt.akek_additiv ? RabattSummierungsArt.Summierung : RabattSummierungsArt.Kettensatz,
                ArtikelrabattAmAnfang = artikelrabatt == null || artikelrabatt.akek_anfang
            };
        }

        /// <summary>In der Transaktion von InitialisiereImplementation, sonst in einer eigenen.</summary>
        private void _FuehreAus(Action<IDbZugriff> aktion)
        {
            // When InitialisiereImplementation supplied a connection, the action runs on it
            // without opening a new transaction or rebinding the mapper.
            if (_DbZugriff != null)
            {
                aktion(_DbZugriff);
                return;
            }
            // Otherwise a transaction is opened and the mapper is bound to its connection for the
            // call. The finally unbinds it even when the action throws, so the mapper does not
            // keep the connection after the transaction.
            DbSession.FuehreInTransaktionAus(db =>
            {
                Mapper.InitialisiereMapper(db);
                try
                {
                    aktion(db);
                }
                finally
                {
                    Mapper.InitialisiereMapper(null);
                }
            });
        }
    }
}
