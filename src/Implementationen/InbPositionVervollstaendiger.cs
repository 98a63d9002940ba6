/*
 * Fills in display fields such as codes, short names, register description, tax label and customer
 * on a list of positions, and reverses lookups where only a code is given. Ergaenze checks the
 * arguments and stores them with a fresh error object in fields. It then has the data source load
 * all lookup lists for the positions once and runs five lookups on each position against those
 * in-memory lists. Positions are changed in place. Missing records are collected as messages in
 * the returned error object instead of stopping the run, and only null arguments throw.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ElvoNex.Datenzugriff;
using GlobaleDefinitionen;

namespace Implementationen
{
    public class InbPositionVervollstaendiger : IInbPositionVervollstaendiger
    {
        #region Felder

        /// <summary>
        /// Source of the lookup lists (branches, staff, registers, tax rates, tax codes, receipt
        /// headers, customers) and of load errors; filled by ErmittleFuer before any position is
        /// processed.
        /// </summary>
        private readonly IInbPositionBezeichnungenDatenErmittler _DatenErmittler;
        /// <summary>
        /// Per-call state: Ergaenze overwrites these fields on every call, so one instance handles
        /// one call at a time.
        /// </summary>
        private ServerParameter _ServerParameter;
        private IList<InbPosition> _InbPositionen;
        private FehlerObjekt _Fehler;

        #endregion



        #region Konstruktoren

        public InbPositionVervollstaendiger()
            : this(new InbPositionBezeichnungenDatenErmittler())
        {
            // nichts weiter zu tun hier
        }

        public InbPositionVervollstaendiger(IInbPositionBezeichnungenDatenErmittler datenErmittler)
        {
            _DatenErmittler = datenErmittler;
        }

        #endregion



        #region Interface IInbPositionVervollstaendiger

        /// <summary>
        /// Returns the error object built during this call; an empty object means every lookup that
        /// applied succeeded.
        /// </summary>
        public FehlerObjekt Ergaenze(ServerParameter serverParameter, IList<InbPosition> inbPositionen)
        {
            _PruefeParameter(serverParameter, inbPositionen);
            _ErmittleDieFehlendenBezeichnungen();

            return _Fehler;
        }

        #endregion



        #region private Methoden

        private void _PruefeParameter(ServerParameter serverParameter, IList<InbPosition> inbPositionen)
        {
            if (serverParameter == null)
            {
                throw new ArgumentNullException("serverParameter");
            }

            if (inbPositionen == null)
            {
                throw new ArgumentNullException("inbPositionen");
            }

            _ServerParameter = serverParameter;
            _InbPositionen = inbPositionen;
        }

        /// <summary>
        /// The error object is created before loading so that load errors and per-position errors
        /// end up in the same result. Positions are still processed when loading reports errors,
        /// and any lookups that then fail add messages of their own.
        /// </summary>
        private void _ErmittleDieFehlendenBezeichnungen()
        {
            _Fehler = new FehlerObjekt();
            _ErmittelDaten();

            foreach (var inbPosition in _InbPositionen)
            {
                _TrageBezeichnungenEinIn(inbPosition);
            }
        }

        private void _ErmittelDaten()
        {
            _DatenErmittler.ErmittleFuer(_ServerParameter, _InbPositionen);

            if (_DatenErmittler.AktuelleFehlermeldungen.HatFehler())
            {
                _Fehler.AddRange(_DatenErmittler.AktuelleFehlermeldungen);
            }
        }

        /// <summary>
        /// The branch must be resolved first, because the register, tax and customer lookups all
        /// skip or search by kabp_key_fili, which _ErmittelFiliale may have just set from FiliFili.
        /// </summary>
        private void _TrageBezeichnungenEinIn(InbPosition inbPosition)
        {
            _ErmittelFiliale(inbPosition);
            _ErmittelPersonal(inbPosition);
            _ErmittelKassen(inbPosition);
            _ErmittelMwSt(inbPosition);
            _ErmittelKunden(inbPosition);
        }

        private void _ErmittelKunden(InbPosition inbPosition)
        {
            // A negative branch key or any zero key part means the position has no receipt to
            // link, so no customer is looked up and no error is added.
            if (inbPosition.kabp_key_fili < 0 || inbPosition.kabp_kasse == 0 || inbPosition.kabp_key_kast == 0 || inbPosition.kabp_bonnr == 0)
            {
                return;
            }

            // The receipt header is found by the four-part key (branch, register, kast, receipt
            // number), and its kabk_key_kund then leads to the customer.
            var kabk = _DatenErmittler.Kabk.FirstOrDefault(x => x.kabk_key_fili == inbPosition.kabp_key_fili && x.kabk_kasse == inbPosition.kabp_kasse && x.kabk_key_kast == inbPosition.kabp_key_kast && x.kabk_bonnr == inbPosition.kabp_bonnr);
            if (kabk == null)
            {
                _Fehler.Add($"Für die AnbPosition '{inbPosition}' wurde der Kabk-Satz mit kabk_key_fili {inbPosition.kabp_key_fili}, kabk_kasse {inbPosition.kabp_kasse}, kabk_key_kast {inbPosition.kabp_key_kast} und kabk_bonnr {inbPosition.kabp_bonnr} nicht gefunden.");
                return;
            }

            var kunde = _DatenErmittler.Kunden.FirstOrDefault(x => x.kund_key_kund == kabk.kabk_key_kund);
            if (kunde == null)
            {
                _Fehler.Add($"Für die AnbPosition '{inbPosition}' wurde der Kunden-Satz mit kund_key_kund {kabk.kabk_key_kund} nicht gefunden.");
                return;
            }

            inbPosition.KundKund = kunde.kund_kund;
            inbPosition.KundKurz = kunde.kund_kurz;
        }

        /// <summary>
        /// Works in both directions: with a key (&gt;= 0) it fills FiliFili and FiliKurz. With a
        /// missing or unresolved key it finds the branch by its number FiliFili and writes the key
        /// back. A key that is not found adds an error and then falls through to the number lookup,
        /// so one position can get two messages.
        /// </summary>
        private void _ErmittelFiliale(InbPosition inbPosition)
        {
            Fili fili;
            if (inbPosition.kabp_key_fili >= 0)
            {
                fili = _DatenErmittler.Filialen.FirstOrDefault(x => x.fili_key_fili == inbPosition.kabp_key_fili);
                if (fili != null)
                {
                    inbPosition.FiliFili = fili.fili_fili;
                    inbPosition.FiliKurz = fili.fili_kurz;
                    return;
                }

                _Fehler.Add($"Für die AnbPosition '{inbPosition}' wurde die Filiale mit fili_key_fili {inbPosition.kabp_key_fili} nicht gefunden.");
            }

            // Branch numbers below 1 count as "not given", so no reverse lookup is made and no
            // error is added.
            if (inbPosition.FiliFili < 1)
            {
                return;
            }

            fili = _DatenErmittler.Filialen.FirstOrDefault(x => x.fili_fili == inbPosition.FiliFili);
            if (fili != null)
            {
                inbPosition.kabp_key_fili = fili.fili_key_fili;
                return;
            }

            _Fehler.Add($"Für die AnbPosition '{inbPosition}' wurde die Filiale mit fili_fili {inbPosition.FiliFili} nicht gefunden.");
        }

        /// <summary>
        /// Same two-way pattern as the branch lookup: key to PersPers and PersKurz, or number
        /// PersPers back to kabp_key_pers when the key is negative or not found.
        /// </summary>
        private void _ErmittelPersonal(InbPosition inbPosition)
        {
            Pers pers;
            if (inbPosition.kabp_key_pers >= 0)
            {
                pers = _DatenErmittler.Personal.FirstOrDefault(x => x.pers_key_pers == inbPosition.kabp_key_pers);
                if (pers != null)
                {
                    inbPosition.PersPers = pers.pers_pers;
                    inbPosition.PersKurz = pers.pers_kurz;
                    return;
                }

                _Fehler.Add($"Für die AnbPosition '{inbPosition}' wurde das Personal mit pers_key_pers {inbPosition.kabp_key_pers} nicht gefunden.");
            }

            if (inbPosition.PersPers < 1)
            {
                return;
            }

            pers = _DatenErmittler.Personal.FirstOrDefault(x => x.pers_pers == inbPosition.PersPers);
            if (pers != null)
            {
                inbPosition.kabp_key_pers = pers.pers_key_pers;
                return;
            }

            _Fehler.Add($"Für die AnbPosition '{inbPosition}' wurde das Personal mit pers_pers {inbPosition.PersPers} nicht gefunden.");
        }

        private void _ErmittelKassen(InbPosition inbPosition)
        {
            // Register numbers of zero or less, or a negative branch key, skip the lookup with no
            // error.
            if (inbPosition.kabp_kasse <= 0 || inbPosition.kabp_key_fili < 0)
            {
                return;
            }

            // Register number 254 is matched on its number alone, taking the first entry from any
            // branch. Every other number must also match the position's branch.
            var kasse = inbPosition.kabp_kasse == 254
                ? _DatenErmittler.Kassen.FirstOrDefault(x => x.kass_kasse == inbPosition.kabp_kasse)
                : _DatenErmittler.Kassen.FirstOrDefault(x => x.kass_kasse == inbPosition.kabp_kasse && x.kass_key_fili == inbPosition.kabp_key_fili);
            if (kasse == null)
            {
                _Fehler.Add($"Für die AnbPosition '{inbPosition}' wurde die Kasse mit kass_kasse {inbPosition.kabp_kasse} und kass_key_fili {inbPosition.kabp_key_fili} nicht gefunden.");
                return;
            }

            inbPosition.KassBez = kasse.kass_bez;
        }

        /// <summary>
        /// Sets MwSt to the tax code's description through a chain of lookups: branch, then tax
        /// rate in that branch's country, then tax code. Any missing link adds an error and leaves
        /// MwSt unchanged.
        /// </summary>
        private void _ErmittelMwSt(InbPosition inbPosition)
        {
            if (!_IstDieSteuerGueltig(inbPosition))
            {
                return;
            }

            var fili = _DatenErmittler.Filialen.FirstOrDefault(x => x.fili_key_fili == inbPosition.kabp_key_fili);

            if (fili == null)
            {
                _Fehler.Add($"Für die AnbPosition '{inbPosition}' wurde die Filiale mit fili_key_fili {inbPosition.kabp_key_fili} für die MwSt-Ermittlung nicht gefunden.");
                return;
            }
            var mwst = _ErmittleMwstFuer(inbPosition, fili);

            if (mwst == null)
            {
                _Fehler.Add($"Für die AnbPosition '{inbPosition}' wurde der MwSt-Satz mit mwst_proz {inbPosition.kabp_mwst} und mwst_land '{fili.fili_land}' nicht gefunden.");
                return;
            }

            var mwkz = _DatenErmittler.Mwkz.FirstOrDefault(x => x.mwkz_key_mwkz == mwst.mwst_key_mwkz);

            if (mwkz == null)
            {
                _Fehler.Add($"Für die AnbPosition '{inbPosition}' wurde das MwKennzeichen mit mwkz_key_mwkz {mwst.mwst_key_mwkz} nicht gefunden.");
                return;
            }

            inbPosition.MwSt = mwkz.mwkz_bez;

            // For ImportTyp 2 the rate comes from the key and the date, so the percentage found is
            // written back into kabp_mwst. Other types already had their percentage as input.
            if (inbPosition.ImportTyp == 2)
            {
                inbPosition.kabp_mwst = mwst.mwst_proz;
            }
        }

        /// <summary>
        /// ImportTyp 2 needs KeyMwkz for the tax lookup, and every other type needs kabp_mwst.
        /// Without the required value, the tax step is skipped silently.
        /// </summary>
        private bool _IstDieSteuerGueltig(InbPosition inbPosition)
        {
            if (inbPosition.ImportTyp == 2)
            {
                return inbPosition.KeyMwkz != null;
            } 

            return inbPosition.kabp_mwst != null;
        }

        /// <summary>
        /// Seit Teil_33 können sich die Steuersätze innerhalb eines Jahres ändern.
        /// Deshalb muß für ACR17 die Steuer über MwstKeyMwkz und Datum ermittelt werden.
        /// </summary>
        /// <param name="inbPosition">Die Position aus der Einnahmebuchung, die die Steuer beinhaltet.</param>
        /// <param name="fili">Die Filiale zu dieser Position</param>
        /// <returns>Die Mwst</returns>
        private Mwst _ErmittleMwstFuer(InbPosition inbPosition, Fili fili)
        {
            if (inbPosition.ImportTyp == 2)
            {
                return _ErmittleSteuerFuerAca(inbPosition, fili);
            }

            // Non-2 import types match on the exact percentage and the branch country, and the
            // first match wins.
            return _DatenErmittler.Mwst.FirstOrDefault(x => x.mwst_proz == inbPosition.kabp_mwst && x.mwst_land == fili.fili_land);
        }

        private Mwst _ErmittleSteuerFuerAca(InbPosition inbPosition, Fili fili)
        {
            // Keeps the rates for the code and country whose valid-from day is on or before the
            // edit day, with the time dropped, and picks the latest one. For example, with rates
            // valid from day A and a later day B, an edit after B gets B's rate, one between A and
            // B gets A's rate, and one before A gets null, which the caller reports as an error.
            var mwsten = _DatenErmittler.Mwst
                .Where(s => s.mwst_key_mwkz == inbPosition.KeyMwkz && s.mwst_land == fili.fili_land)
                .Where(s => s.mwst_ab <= inbPosition.kabp_editdat.Date)
                .OrderByDescending(s => s.mwst_ab)
                .ToList();
            var mwst = mwsten.FirstOrDefault();

            return mwst;
        }

        #endregion
    }
}
