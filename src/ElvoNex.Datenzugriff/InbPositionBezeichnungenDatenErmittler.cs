/*
 * Loads the lookup data for labelling import-correction positions: the Mandant's branches, staff
 * and tills, all tax rates and tax codes, then the receipt heads for the positions' receipts and
 * the customers of those heads. ErmittleFuer fills the public lists in that order, and Kabk must
 * be filled before Kunden because the customer keys are taken from it. Every read goes through
 * _Lies, which builds a DatenMapper<T> on one shared IDbZugriff and filters by equality criteria.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GlobaleDefinitionen;

namespace ElvoNex.Datenzugriff
{
    /// <summary>
    ///     Liest Filialen, Personal, Kassen, Steuersaetze und -kennzeichen des Mandanten sowie die Bonkoepfe (kabk)
    ///     der Positionen und deren Kunden.
    /// </summary>
    public class InbPositionBezeichnungenDatenErmittler : IInbPositionBezeichnungenDatenErmittler
    {
        /// <summary>
        /// Null when built with the parameterless constructor; ErmittleFuer then obtains an
        /// IDbZugriff from DatenzugriffFabrik on each call.
        /// </summary>
        private readonly IDbZugriff _DbZugriff;

        public InbPositionBezeichnungenDatenErmittler() : this(null) { }

        public InbPositionBezeichnungenDatenErmittler(IDbZugriff dbZugriff)
        {
            _DbZugriff = dbZugriff;
        }

        /// <summary>
        /// Reset to a new, empty FehlerObjekt at the start of each ErmittleFuer call.
        /// </summary>
        public FehlerObjekt AktuelleFehlermeldungen { get; private set; }
        /// <summary>
        /// These lists stay null until ErmittleFuer has run, and each call replaces them rather
        /// than adding to them.
        /// </summary>
        public IList<Fili> Filialen { get; private set; }
        public IList<Pers> Personal { get; private set; }
        public IList<Kass> Kassen { get; private set; }
        public IList<Kabk> Kabk { get; private set; }
        public IList<Kund> Kunden { get; private set; }
        public IList<Mwst> Mwst { get; private set; }
        public IList<Mwkz> Mwkz { get; private set; }

        public void ErmittleFuer(ServerParameter serverParameter, IList<InbPosition> inbPositionen)
        {
            if (serverParameter == null) throw new ArgumentNullException("serverParameter");
            if (inbPositionen == null) throw new ArgumentNullException("inbPositionen");
            AktuelleFehlermeldungen = new FehlerObjekt();
            var dbZugriff = _DbZugriff ?? DatenzugriffFabrik.ErzeugeDbZugriff();
            Filialen = _Lies<Fili>(dbZugriff, serverParameter, "fili_mandant");
            Personal = _Lies<Pers>(dbZugriff, serverParameter, "pers_mandant");
            Kassen = _Lies<Kass>(dbZugriff, serverParameter, "kass_mandant");
            // Mwst and Mwkz are read with no Mandant column, so every row of those tables is
            // returned.
            Mwst = _Lies<Mwst>(dbZugriff, serverParameter, null);
            Mwkz = _Lies<Mwkz>(dbZugriff, serverParameter, null);
            // Positions with kabp_bonnr 0 are skipped. The rest are reduced to distinct branch,
            // till, kast and receipt-number tuples, since anonymous types compare by value, so
            // three positions of one receipt cost one query. Each distinct tuple still runs its
            // own query.
            Kabk = inbPositionen.Where(p => p.kabp_bonnr != 0).Select(p => new { p.kabp_key_fili, p.kabp_kasse, p.kabp_key_kast, p.kabp_bonnr })
                .Distinct()
                .SelectMany(p => _Lies<Kabk>(dbZugriff, serverParameter, null,
                    _Gleich("kabk_key_fili", p.kabp_key_fili), _Gleich("kabk_kasse", p.kabp_kasse),
                    _Gleich("kabk_key_kast", p.kabp_key_kast), _Gleich("kabk_bonnr", p.kabp_bonnr)))
                .ToList();
            // Customer keys are de-duplicated first, and one Mandant-restricted query runs per
            // distinct kabk_key_kund; a key that matches no customer adds nothing.
            Kunden = Kabk.Select(k => k.kabk_key_kund).Distinct()
                .SelectMany(k => _Lies<Kund>(dbZugriff, serverParameter, "kund_mandant", _Gleich("kund_key_kund", k)))
                .ToList();
        }

        /// <summary>
        /// Copies the given filters, adds a Mandant equality filter only when a column name is
        /// passed, and reads the matching T through a fresh DatenMapper&lt;T&gt; on the given
        /// IDbZugriff.
        /// </summary>
        private static IList<T> _Lies<T>(IDbZugriff dbZugriff, ServerParameter serverParameter, string spalteMandant,
            params Filterkriterium[] filter) where T : class, new()
        {
            var kriterien = filter.ToList();
            if (spalteMandant != null) kriterien.Add(_Gleich(spalteMandant, serverParameter.Mandant));
            return new DatenMapper<T>(dbZugriff).HoleAlleFuerFilter(serverParameter, kriterien);
        }

        /// <summary>
        /// Builds an AND-combined equality criterion for one column and value.
        /// </summary>
        private static Filterkriterium _Gleich(string spalte, object wert)
        {
            return Filterkriterium.FilterkriteriumFuer(Filtertyp.Und, Operator.Gleich, spalte, wert);
        }
    }
}
