/*
 * Adds marketplace details to a storefront article export. ErmittleMarktplaetze stores the
 * parameters in fields and reads the comma-separated marketplace keys from the export. It sets a
 * boolean property for each of keys 1 to 25, then replaces the key list with JSON that lists the
 * marketplaces with keys above 25 from the database. It then writes the current prices for every
 * marketplace as JSON. The marketplace list is cached on the instance, while the server parameters
 * and export are overwritten on each call. The private steps read those fields rather than taking
 * parameters.
 */
using ElvoNex.Datenzugriff;
using ElvoNex.Extensions;
using ElvoNex.GlobaleDefinitionen.Artikelverwaltung;
using GlobaleDefinitionen;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace Implementationen.Artikelverwaltung
{
    public class SchaufensterArtikelMarktplatzErmittler
        : ISchaufensterArtikelMarktplatzErmittler
    {
        private ServerParameter _ServerParameter;
        private SchaufensterArtikelExport _ArtikelExport;

        private readonly IMaplMapper _MaplMapper;
        private readonly IMpprMapper _MpprMapper;

        private IList<Mppr> _GueltigePreiseFuerAlleMarktplaetze;
        /// <summary>
        /// Loaded on first use and kept for later calls; it is reloaded only while it is null or
        /// empty.
        /// </summary>
        protected List<Mapl> _MaplListe;

        private List<string> _AktiveMarktplaetze;

        public SchaufensterArtikelMarktplatzErmittler()
            : this(new MaplMapper(), new MpprMapper())
        {
        }

        public SchaufensterArtikelMarktplatzErmittler(IMaplMapper maplMapper, IMpprMapper mpprMapper)
        {
            _MaplMapper = maplMapper;
            _MpprMapper = mpprMapper;
        }

        /// <summary>
        /// Any exception, including a missing argument, is logged and swallowed, so the export can
        /// be left partly updated with no error reaching the caller. A null key list leaves the
        /// export untouched.
        /// </summary>
        public void ErmittleMarktplaetze(ServerParameter serverParameter, SchaufensterArtikelExport artikelExport)
        {
            try
            {
                _PruefeParameter(serverParameter, artikelExport);
                if (artikelExport.Marktplaetze == null)
                {
                    return;
                }

                _SetzeAktiveMarktplaetze();

                _SetzeMarktplatzpreise();
            }
            catch (Exception ex)
            {
                ElvoNex.LogSchreiber.SchreibeLogEintragMitStacktrace(ElvoNex.LogLevel.Error, "SchaufensterArtikelMarktplatzErmittler", serverParameter == null ? "" : serverParameter.UserId, "IPOS", ex);
            }
        }

        private void _SetzeAktiveMarktplaetze()
        {
            _HoleMarktplaetzeAusDatenbank();

            // This must run before the JSON step, because that step overwrites Marktplaetze.
            // Entries are compared as exact strings, for example "3" but not " 3".
            _AktiveMarktplaetze = _ArtikelExport.Marktplaetze.Split(',').ToList();
            _SetzeAlteMarktplaetze();
            _SetzeNeueMarktplaetzeImJsonFormat();
        }

        private void _PruefeParameter(ServerParameter serverParameter, SchaufensterArtikelExport artikelExport)
        {
            if(serverParameter == null)
            {
                throw new ArgumentNullException(nameof(serverParameter));
            }
            if(artikelExport == null)
            {
                throw new ArgumentNullException(nameof(artikelExport));
            }

            _ServerParameter = serverParameter;
            _ArtikelExport = artikelExport;
        }

        private void _HoleMarktplaetzeAusDatenbank()
        {
            if (_MaplListe == null || !_MaplListe.Any())
            {
                _MaplListe = _MaplMapper.HoleAlle(_ServerParameter).ToList();
            }
        }

        /// <summary>
        /// Keys 1 to 25 map to fixed properties. Example: "4,16" sets only Amazon and Otto to true,
        /// and every other flag is set to false.
        /// </summary>
        private void _SetzeAlteMarktplaetze()
        {
            _ArtikelExport.SchuheDe = _AktiveMarktplaetze.Contains("1");
            _ArtikelExport.OneBut = _AktiveMarktplaetze.Contains("2");
            _ArtikelExport.AboutYou = _AktiveMarktplaetze.Contains("3");
            _ArtikelExport.Amazon = _AktiveMarktplaetze.Contains("4");
            _ArtikelExport.Prime = _AktiveMarktplaetze.Contains("5");
            _ArtikelExport.Check24 = _AktiveMarktplaetze.Contains("6");
            _ArtikelExport.Dsl = _AktiveMarktplaetze.Contains("7");
            _ArtikelExport.Ebay = _AktiveMarktplaetze.Contains("8");
            _ArtikelExport.EbayPlus = _AktiveMarktplaetze.Contains("9");
            _ArtikelExport.Gaxsys = _AktiveMarktplaetze.Contains("10");
            _ArtikelExport.Goertz = _AktiveMarktplaetze.Contains("11");
            _ArtikelExport.Hood = _AktiveMarktplaetze.Contains("12");
            _ArtikelExport.Klingel = _AktiveMarktplaetze.Contains("13");
            _ArtikelExport.Legero = _AktiveMarktplaetze.Contains("14");
            _ArtikelExport.Mirapodo = _AktiveMarktplaetze.Contains("15");
            _ArtikelExport.Otto = _AktiveMarktplaetze.Contains("16");
            _ArtikelExport.Real = _AktiveMarktplaetze.Contains("17");
            _ArtikelExport.Spartoo = _AktiveMarktplaetze.Contains("18");
            _ArtikelExport.Tamaris = _AktiveMarktplaetze.Contains("19");
            _ArtikelExport.Vedes = _AktiveMarktplaetze.Contains("20");
            _ArtikelExport.Yatego = _AktiveMarktplaetze.Contains("21");
            _ArtikelExport.Zalando = _AktiveMarktplaetze.Contains("22");
            _ArtikelExport.Ku13 = _AktiveMarktplaetze.Contains("23");
            _ArtikelExport.Onlinefiliale = _AktiveMarktplaetze.Contains("24");
            _ArtikelExport.Pos = _AktiveMarktplaetze.Contains("25");
        }

        private void _SetzeNeueMarktplaetzeImJsonFormat()
        {
            _ArtikelExport.Marktplaetze = _ErstelleJsonMitNeuenMarktplaetzen();
        }

        /// <summary>
        /// Only database marketplaces with a key above 25 appear here. Example: active keys "3,27"
        /// with entries 26 "A" and 27 "B" give
        /// {"Marktplaetze":{"A":{"KeinVerk":1},"B":{"KeinVerk":0}}}. Names are inserted as they
        /// are.
        /// </summary>
        private string _ErstelleJsonMitNeuenMarktplaetzen()
        {
            var maplListe = _MaplListe.Where(x => x.mapl_key_mapl > 25).ToList();
            var marktplatzeArray = string.Join(",", maplListe.Select(x => $"\"{x.mapl_bezeichnung}\":{{\"KeinVerk\":{_ErmittleMarktplatz(x.mapl_key_mapl)}}}").ToArray());

            return $"{{\"Marktplaetze\":{{{marktplatzeArray}}}}}";
        }

        /// <summary>
        /// The value is inverted: 1 means the key is missing from the active list, and 0 means it
        /// is active.
        /// </summary>
        private int _ErmittleMarktplatz(int keyMapl)
        {
            if (!_AktiveMarktplaetze.Contains(keyMapl.ToString()))
            {
                return 1;
            }
            return 0;
        }


        private void _SetzeMarktplatzpreise()
        {
           _ArtikelExport.Marktplatzpreise = _ErstelleJsonFuerAlleMarktplaetzeMitMarktplatzpreise();
        }


        /// <summary>
        /// Returns an empty string, not empty JSON, when no valid prices exist for the article and
        /// variant keys. Otherwise every cached marketplace is listed, including keys 1 to 25, each
        /// with its price or null.
        /// </summary>
        private string _ErstelleJsonFuerAlleMarktplaetzeMitMarktplatzpreise()
        {
            _GueltigePreiseFuerAlleMarktplaetze = _MpprMapper.HoleGueltigePreiseFuerAlleMarktplaetze(_ServerParameter, _ArtikelExport.KeyAgru, _ArtikelExport.KeyAaus);

            if (_GueltigePreiseFuerAlleMarktplaetze == null || !_GueltigePreiseFuerAlleMarktplaetze.Any())
            {
                return String.Empty;
            }

            var marktplatzePreiseArray = string.Join(",", _MaplListe.Select(x => "\"" + x.mapl_bezeichnung + "\":{\"VK-Akt\":" + _ErmittleMarktplatzpreise(x.mapl_key_mapl) + "}").ToArray());

            return $"{{\"Marktplatzpreise\":{{{marktplatzePreiseArray}}}}}";
        }

        private string _ErmittleMarktplatzpreise(int keyMapl)
        {
            // If several prices share a marketplace key, only the first one returned by the mapper
            // is used.
            var preis = _GueltigePreiseFuerAlleMarktplaetze.FirstOrDefault(x => x.mppr_key_mapl == keyMapl);

            if (preis != null)
            {
                // "F" with en-US gives a dot decimal separator and two decimals, for example 12.5
                // becomes "12.50", so the value is a valid JSON number whatever the server
                // culture.
                return preis.mppr_vk_preis.ToString("F", new CultureInfo("en-US"));
            }

            // A marketplace without a price gets the JSON literal null, so its entry still
            // appears.
            return "null";
        }
    }
}
