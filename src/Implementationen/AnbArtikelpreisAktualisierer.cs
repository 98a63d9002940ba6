/*
 * Applies a discount to article prices by filling a parameter object and handing it to an executor
 * that works through the database access passed to Initialisiere, which must run first. Both
 * AktualisiereFuer overloads store the server parameters, the discount and a comma-separated list
 * of article group keys in fields. _FuehreAus then copies these into the booking parameters and
 * returns the executor's booking error. The position overload derives the keys and KeyPrak from
 * the positions; the key-list overload sets KeyPrak to 0.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ElvoNex.Datenzugriff;
using GlobaleDefinitionen;

namespace Implementationen
{
    public class AnbArtikelpreisAktualisierer : IAnbArtikelpreisAktualisierer
    {

        #region Felder

        private readonly IAusfuehrerReduziereArtikelpreise _SpAusfuehrer;

        private ServerParameter _Parameter;
        private IList<AnbPosition> _Positionen;
        private IBuchungsparameterReduziereArtikelpreise _Buchungsparameter;
        private int? _KeyPrak;
        private decimal _Rabatt;
        private string _ListeKeyAgru;

        #endregion

        #region Konstruktoren


        public AnbArtikelpreisAktualisierer()
            : this(new AusfuehrerReduziereArtikelpreise())
        { }

        public AnbArtikelpreisAktualisierer(IAusfuehrerReduziereArtikelpreise spAusfuehrer)
        {
            _SpAusfuehrer = spAusfuehrer;
        }
        #endregion

        #region Interface IAnbArtikelpreisAktualisierer

        public void Initialisiere(IDbZugriff dbZugriff)
        {
            _SpAusfuehrer.InitialisiereAusfuehrer(dbZugriff);
        }

        public FehlerObjekt AktualisiereFuer(ServerParameter parameter, decimal rabatt, IList<AnbPosition> positionen)
        {
            _UebernehmerParameter(parameter, rabatt, positionen);

            _ErstelleSpParameter();

            return _FuehreAus();
        }

        public FehlerObjekt AktualisiereFuer(ServerParameter parameter, decimal rabatt, IList<int> listeKeyAgru)
        {
            _Parameter = parameter;
            _Rabatt = rabatt;
            // Joins the keys as given, without removing duplicates: [3, 7, 3] becomes "3,7,3".
            _ListeKeyAgru = String.Join<int>(",", listeKeyAgru.Select(x => x));
            _KeyPrak = 0;

            return _FuehreAus();
        }

        #endregion

        #region private

        private void _UebernehmerParameter(ServerParameter parameter, decimal rabatt, IList<AnbPosition> positionen)
        {
            _Parameter = parameter;
            _Positionen = positionen;
            _Rabatt = rabatt;
        }

        private void _ErstelleSpParameter()
        {
            _ErstelleArtikel();
            _ErmittleRabattschluessel();
        }

        private void _ErstelleArtikel()
        {
            // Duplicates are dropped, keeping first-seen order: positions with KeyAgru 5, 5, 9
            // give "5,9".
            var agruList = _Positionen.Select(p => p.KeyAgru).Distinct().ToList();
            _ListeKeyAgru = String.Join<int>(",", agruList.Select(x => x));
        }

        private void _ErmittleRabattschluessel()
        {
            // Precondition: at least one position, and its first size must exist; otherwise
            // indexing throws. Only that first size's KeyPrak is used, for every group.
            _KeyPrak = _Positionen[0].Groessen[0].KeyPrak;
        }

        private FehlerObjekt _FuehreAus()
        {
            _ErzeugeBuchungsparameter();
            var spErgebnis = _SpAusfuehrer.Execute(_Parameter, _Buchungsparameter);
            return spErgebnis.Buchungsfehler;
        }

        protected void _ErzeugeBuchungsparameter()
        {
            // The object is created once and reused, so each call overwrites all three values.
            if (_Buchungsparameter == null)
            {
                _Buchungsparameter = new BuchungsparameterReduziereArtikelpreise();
            }
            _Buchungsparameter.KeyPrak = _KeyPrak;
            _Buchungsparameter.Rabatt = _Rabatt;
            _Buchungsparameter.ListeKeyAgru = _ListeKeyAgru;

        }
        #endregion
    }
}
