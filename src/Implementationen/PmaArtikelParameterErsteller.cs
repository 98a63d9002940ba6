/*
 * Builds a PreismodulArtikelHolenParameter from a Pmak action in three ways: from the action's
 * stored JSON filter, restricted to one group key, or limited to rows with pmap_deldat set. Every
 * builder first runs the shared null check and then calls _SetzeAqUndProfWerte, which copies the
 * date, Aq and profitability ranges. Only ErstelleParameterAus reads pmak_filter. It deserializes
 * the filter into a FilterMakro and hands the Filter list to the injected filter converter. It
 * then reads WhereStatement and AbesStatement back from that converter, so those reads must come
 * after Wandle.
 */
namespace Implementationen
{
    using System;
    using System.Linq;

    using ElvoNex.Tools;

    using global::GlobaleDefinitionen;
    using global::GlobaleDefinitionen.Extensions;

    /// <summary>
    /// Der <see cref="PmaArtikelParameterErsteller"/> der Artikel findet für einen Aktion.
    /// </summary>
    public class PmaArtikelParameterErsteller : IPmaArtikelParameterErsteller
    {
        /// <summary>
        /// Turns the JSON text in pmak_filter into a FilterMakro.
        /// </summary>
        private readonly IJsonSerialisierer _JsonSerialisiererDeSerialisierer;

        /// <summary>
        /// Holds conversion state: WhereStatement and AbesStatement are read from it after Wandle,
        /// so one instance should not serve two conversions at once.
        /// </summary>
        private readonly IPmaFilterWandler _PmaFilterWandler;

        /// <summary>
        /// Initialisiert die <see cref="PmaArtikelParameterErsteller"/> Klasse.
        /// </summary>
        public PmaArtikelParameterErsteller()
            : this(new JsonSerialisierer(), new PmaFilterWandler())
        {
        }

        /// <summary>
        /// Initialisiert eine neue Instanz der <see cref="PmaArtikelParameterErsteller"/> Klasse.
        /// </summary>
        /// <param name="jsonSerialisiererDeSerialisierer">
        /// Der JsonSerialisierer um die sonstigen Kriterien/Filter zu deserialisieren.
        /// </param>
        /// <param name="filterWandlerOhneParameter">
        /// Der PmaFilterWandler.
        /// </param>
        public PmaArtikelParameterErsteller(IJsonSerialisierer jsonSerialisiererDeSerialisierer, IPmaFilterWandler filterWandlerOhneParameter)
        {
            this._JsonSerialisiererDeSerialisierer = jsonSerialisiererDeSerialisierer;
            this._PmaFilterWandler = filterWandlerOhneParameter;
        }

        ///<summary>
        ///     Erstellt <see cref="PreismodulArtikelHolenParameter"/> aus einem <see cref="Pmak"/>.
        ///</summary>
        ///<param name="aktion">Der aktion.</param>
        ///<param name="iposNl">True wenn der aktuelle Mandant ein niederländischer Mandant ist.</param>
        public PreismodulArtikelHolenParameter ErstelleParameterAus(Pmak aktion, bool iposNl)
        {
            // Throws ArgumentNullException before any field of the action is read.
            _PruefeParameter(aktion);

            // Where and AbesFili start empty, so each early return below yields a parameter with
            // no extra condition; here OhneBestandLaden comes from the action, while the other
            // builders fix it to true.
            var parameter = new PreismodulArtikelHolenParameter
                                {
                                    KeyPmak = aktion.pmak_key_pmak, 
                                    Where = string.Empty, 
                                    AbesFili = string.Empty, 
                                    OhneBestandLaden = aktion.pmak_ohne_bestand_laden, 
                                    PmakVon = aktion.pmak_von, 
                                    PmakBis = aktion.pmak_bis
                                };

            this._SetzeAqUndProfWerte(aktion, iposNl, parameter);

            // An action with no filter text, or only whitespace, gets the unfiltered parameter.
            if (string.IsNullOrWhiteSpace(aktion.pmak_filter))
            {
                return parameter;
            }
            
            var filterMakro = this._JsonSerialisiererDeSerialisierer.DeSerialisiere<FilterMakro>(aktion.pmak_filter);

            // A null macro, a null Filter list or an empty one all count as no filter.
            if (filterMakro == null || filterMakro.Filter == null || !filterMakro.Filter.Any())
            {
                return parameter;
            }

            // When Wandle reports false, any partial statements on the converter are ignored and
            // Where and AbesFili stay empty.
            if (!this._PmaFilterWandler.Wandle(filterMakro.Filter))
            {
                return parameter;
            }

            // A non-blank statement is stored with a leading " AND "; a blank one leaves the field
            // at string.Empty.
            if (!string.IsNullOrWhiteSpace(this._PmaFilterWandler.WhereStatement))
            {
                parameter.Where = " AND " + this._PmaFilterWandler.WhereStatement;
            }

            // The branch part is kept apart from Where, in AbesFili, with the same " AND " prefix.
            if (!string.IsNullOrWhiteSpace(this._PmaFilterWandler.AbesStatement))
            {
                parameter.AbesFili = " AND " + this._PmaFilterWandler.AbesStatement;
            }

            return parameter;
        }

        /// <summary>
        /// The start date goes through SetzeZeitAufTagesAnfang and the end date through
        /// SetzeZeitAufTagesEnde; a missing date stays null. Aq bounds are copied as they are, and
        /// the profitability bounds are set only when iposNl is true, otherwise null.
        /// </summary>
        private void _SetzeAqUndProfWerte(Pmak aktion, bool iposNl, PreismodulArtikelHolenParameter parameter)
        {
            parameter.ZeitraumVon = aktion.pmak_aq_zeitraum_von.HasValue ? aktion.pmak_aq_zeitraum_von.Value.SetzeZeitAufTagesAnfang() : (DateTime?)null;
            parameter.ZeitraumBis = aktion.pmak_aq_zeitraum_bis.HasValue ? aktion.pmak_aq_zeitraum_bis.Value.SetzeZeitAufTagesEnde() : (DateTime?)null;
            parameter.AqVon = aktion.pmak_aq_von;
            parameter.AqBis = aktion.pmak_aq_bis;
            parameter.ProfVon = iposNl ? aktion.pmak_profitability_von : null;
            parameter.ProfBis = iposNl ? aktion.pmak_profitability_bis : null;
        }

        ///<summary>
        ///     Erstellt <see cref="PreismodulArtikelHolenParameter"/> aus einem <see cref="Pmak"/> und der Warengruppe.
        ///</summary>
        ///<param name="aktion">Der aktion.</param>
        ///<param name="keyAgru">Der key der Warengruppe.</param>
        ///<param name="iposNl">True wenn der aktuelle Mandant ein niederländischer Mandant ist.</param>
        public PreismodulArtikelHolenParameter ErstelleParameterAusKeyAgruOhneKeyPmak(Pmak aktion, int keyAgru, bool iposNl)
        {
            // Runs the full group build and then zeroes KeyPmak, so the result matches
            // ErstelleParameterAusPmakUndKeyAgru except for the key.
            var parameter = this.ErstelleParameterAusPmakUndKeyAgru(aktion, keyAgru, iposNl);
            parameter.KeyPmak = 0;
            return parameter;
        }

        ///<summary>
        ///     Erstellt <see cref="PreismodulArtikelHolenParameter"/> aus einem <see cref="Pmak"/> und der Warengruppe.
        ///</summary>
        ///<param name="aktion">Der aktion.</param>
        ///<param name="keyAgru">Der key der Warengruppe.</param>
        ///<param name="iposNl">True wenn der aktuelle Mandant ein niederländischer Mandant ist.</param>
        public PreismodulArtikelHolenParameter ErstelleParameterAusPmakUndKeyAgru(Pmak aktion, int keyAgru, bool iposNl)
        {
            _PruefeParameter(aktion);

            // The stored filter is not read here; for keyAgru 42, Where becomes " AND
            // agru_key_agru = 42".
            var parameter = new PreismodulArtikelHolenParameter
                                {
                                    KeyPmak = aktion.pmak_key_pmak,
                                    Where = " AND agru_key_agru = " + keyAgru,
                                    AbesFili = string.Empty,
                                    OhneBestandLaden = true,
                                    PmakVon = aktion.pmak_von,
                                    PmakBis = aktion.pmak_bis
                                };

            this._SetzeAqUndProfWerte(aktion, iposNl, parameter);

            return parameter;
        }

        /// <summary>
        /// Builds the parameter for the action's rows that carry a pmap_deldat while their group's
        /// agru_deldat is still null.
        /// </summary>
        public PreismodulArtikelHolenParameter ErstelleParameterFuerDeaktivierteArtikel(Pmak aktion, bool iposNl)
        {
            _PruefeParameter(aktion);

            var parameter = new PreismodulArtikelHolenParameter
                                {
                                    KeyPmak = aktion.pmak_key_pmak, 
                                    Where = " AND pmap_deldat IS NOT NULL AND agru_deldat IS NULL ", 
                                    AbesFili = string.Empty, 
                                    PmakVon = aktion.pmak_von, 
                                    PmakBis = aktion.pmak_bis, 
                                    OhneBestandLaden = true,
                                };

            this._SetzeAqUndProfWerte(aktion, iposNl, parameter);

            return parameter;
        }

        /// <summary>
        /// Shared guard of all three public builders.
        /// </summary>
        private static void _PruefeParameter(Pmak aktion)
        {
            if (aktion == null)
            {
                throw new ArgumentNullException("aktion");
            }
        }
    }
}
