/*
 * Converts filter criteria into SQL text and sends every criterion on field abes_key_fili into a
 * separate AbesStatement. All other criteria go to the FilterWandlerOhneParameter base. The base
 * class drives the traversal and calls the overridden hooks below. Groups on abes_key_fili are
 * wrapped in parentheses, and each child is appended and followed by its own connector. A trailing
 * " OR " or " AND " is trimmed from both statements together. _SetzeStatusZurueck clears
 * AbesStatement along with the base state.
 */
namespace Implementationen
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.Linq;

    using ElvoNex.Datenzugriff;
    using ElvoNex.Tools;

    using global::GlobaleDefinitionen;
    using global::GlobaleDefinitionen.Extensions;

    /// <summary>
    /// Der <see cref="PmaFilterWandler"/> wandelt Filter auf Datensätze in ein SQL Statement um.
    /// </summary>
    public class PmaFilterWandler : FilterWandlerOhneParameter, IPmaFilterWandler
    {
        /// <summary>
        ///     Holt oder setzt Abes-Statement.
        /// </summary>
        public string AbesStatement
        {
            get;
            set;
        }

        #region Overrides of FilterWandlerBasis

        /// <summary>
        /// _s die AngehaengteFilterlisteliste.
        /// </summary>
        /// <param name="wert">
        /// Der Filter mit mehreren Filterkriterien.
        /// </param>
        /// <param name="verknuepfung">
        /// Die Verknüpfung.
        /// </param>
        protected override void _HaengeFilterkriterienListeAn(Filterkriterium wert, string verknuepfung)
        {
            // Only the group's own Tabellenfeld decides the route; a group on another field goes
            // to the base whole.
            if (wert.Tabellenfeld != "abes_key_fili")
            {
                base._HaengeFilterkriterienListeAn(wert, verknuepfung);
                return;
            }

            // Opens the group, appends each child, strips the last connector, then closes the
            // group and adds the group's own connector.
            this.AbesStatement += "(";

            this._ErzeugeAbesFilterFuer(wert.FilterListe);

            this._EntferneAbschliessendesAndOderOr();

            this.AbesStatement = this.AbesStatement + ")" + verknuepfung;
        }

        /// <summary>
        /// Die _HaengeFilterkriteriumAn.
        /// </summary>
        /// <param name="wert">
        /// Der Filter.
        /// </param>
        /// <param name="verknuepfung">
        /// Die Verknüpfung.
        /// </param>
        protected override void _HaengeFilterkriteriumAn(Filterkriterium wert, string verknuepfung)
        {
            if (wert.Tabellenfeld != "abes_key_fili")
            {
                base._HaengeFilterkriteriumAn(wert, verknuepfung);
                return;
            }

            // For SelectIn or SelectNotIn with a non-array value, the value is read as
            // comma-separated key text. _ErzeugeKeyListe normalizes it, and _SetzeKlammer places
            // it between brackets.
            if ((wert.Operator == Operator.SelectIn || wert.Operator == Operator.SelectNotIn) && !(wert.Wert is Array))
            {
                this.AbesStatement = this.AbesStatement
                                     + (wert.Operator == Operator.IstNull || wert.Operator == Operator.IstNichtNull
                                            ? wert.Tabellenfeld + " " + wert.Operator + verknuepfung
                                            : wert.Tabellenfeld + " " + wert.Operator + " "
                                              + base._SetzeKlammer(wert, "(") + _ErzeugeKeyListe(wert.Wert) + base._SetzeKlammer(wert, ")")
                                              + verknuepfung);
            }
            else
            {
                // IstNull and IstNichtNull append field and operator only. Any other operator
                // appends a value from _ErzeugeParameter, followed by _ErzeugeEscapeZeichen and
                // the connector.
                this.AbesStatement = this.AbesStatement
                                     + (wert.Operator == Operator.IstNull || wert.Operator == Operator.IstNichtNull
                                            ? wert.Tabellenfeld + " " + wert.Operator + verknuepfung
                                            : wert.Tabellenfeld + " " + wert.Operator + " " + this._ErzeugeParameter(wert)
                                              + base._ErzeugeEscapeZeichen(wert) + verknuepfung);
            }
        }

        /// <summary>
        /// Die _SetzeStatusZurueck.
        /// </summary>
        protected override void _SetzeStatusZurueck()
        {
            base._SetzeStatusZurueck();
            // Cleared together with the base state, so each conversion builds AbesStatement from
            // empty.
            this.AbesStatement = string.Empty;
        }

        /// <summary>
        /// Die _EntferneAbschliessendesAndOderOr.
        /// </summary>
        protected override void _EntferneAbschliessendesAndOderOr()
        {
            base._EntferneAbschliessendesAndOderOr();

            // Each check removes at most one trailing connector, with " OR " tested before " AND
            // ".
            if (!string.IsNullOrEmpty(this.AbesStatement) && this.AbesStatement.Substring(this.AbesStatement.Length - 4, 4) == " OR ")
            {
                this.AbesStatement = this.AbesStatement.Substring(0, this.AbesStatement.Length - 4);
            }

            if (!string.IsNullOrEmpty(this.AbesStatement) && this.AbesStatement.Substring(this.AbesStatement.Length - 5, 5) == " AND ")
            {
                this.AbesStatement = this.AbesStatement.Substring(0, this.AbesStatement.Length - 5);
            }
        }
        #endregion

        /// <summary>
        /// Erzeugt aus einer kommagetrennten Liste von Filialschlüsseln eine Liste ganzzahliger Schlüssel.
        /// </summary>
        /// <param name="wert">
        /// Die kommagetrennten Schlüssel.
        /// </param>
        /// <returns>
        /// Die Schlüssel, getrennt durch ", ".
        /// </returns>
        private static string _ErzeugeKeyListe(object wert)
        {
            // Empty and blank entries are dropped, and each remaining entry is parsed as a long,
            // so a non-numeric entry throws FormatException. For example, "3, 7,,12" splits into
            // "3", " 7" and "12", and NumberStyles.Integer accepts the surrounding whitespace,
            // giving "3, 7, 12".
            var keys = Convert.ToString(wert, CultureInfo.InvariantCulture)
                .Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries)
                .Where(x => !string.IsNullOrWhiteSpace(x))
                .Select(x => long.Parse(x, NumberStyles.Integer, CultureInfo.InvariantCulture).ToString(CultureInfo.InvariantCulture));

            return string.Join(", ", keys);
        }

        /// <summary>
        /// Die _ErzeugeAbesFilterFuer.
        /// </summary>
        /// <param name="listeOderFilter">
        /// Die oder Filter.
        /// </param>
        private void _ErzeugeAbesFilterFuer(IEnumerable<Filterkriterium> listeOderFilter)
        {
            // Each child passes through _ErweitereFilterUm, then any trailing connector is trimmed
            // and replaced by the text _Filtertyp gives for that child.
            foreach (var wert in listeOderFilter)
            {
                this._ErweitereFilterUm(wert);
                this._EntferneAbschliessendesAndOderOr();
                this.AbesStatement = this.AbesStatement + this._Filtertyp(wert);
            }
        }
    }
}
