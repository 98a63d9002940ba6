using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using GlobaleDefinitionen;

namespace ElvoNex.Datenzugriff
{
    /// <summary>
    /// Mapper einer Tabelle, deren Zeile durch mehrere Spalten bestimmt ist (aaus: Mandant, Artikel, Ausfuehrung) statt durch
    /// {tabelle}_key_{tabelle}. Speichern schreibt die Zeile mit diesem Schluessel um oder fuegt sie ein (Geloescht: loescht sie);
    /// Unveraendert wird nur geschrieben, wenn SpeichereUnveraenderte gilt. Mit Mandant liest das Select nur den Mandanten des Aufrufs.
    /// </summary>
    public class FachschluesselDatenMapper<T> : DatenMapper<T> where T : class, new()
    {
        private readonly bool _MitMandant;
        private readonly PropertyInfo[] _Schluesselspalten;

        public FachschluesselDatenMapper(bool mitMandant, params string[] schluesselspalten)
        {
            _MitMandant = mitMandant;
            _Schluesselspalten = schluesselspalten
                .Select(x => typeof(T).GetProperty(x) ?? throw new ArgumentException(typeof(T).Name + " hat keine Spalte " + x))
                .ToArray();
        }

        protected bool SpeichereUnveraenderte { get; set; }

        public override FehlerObjekt Speichere(ServerParameter serverParameter, T element)
        {
            _ServerParameter = serverParameter;
            var status = element is IAbbildung abbildung ? abbildung.Status : ElementStatus.Neu;
            if (status == ElementStatus.Geloescht)
            {
                return Loesche(serverParameter, element);
            }
            if (status == ElementStatus.Unveraendert && !SpeichereUnveraenderte)
            {
                return new FehlerObjekt();
            }
            return SpeichereOderAktualisiere(serverParameter, element, SchluesselFilter(element));
        }

        public override FehlerObjekt Loesche(ServerParameter serverParameter, T element)
        {
            return LoescheFuerFilter(serverParameter, SchluesselFilter(element));
        }

        /// <summary>Die Filter "Spalte = Wert" der Schluesselspalten des Elements.</summary>
        public IList<Filterkriterium> SchluesselFilter(T element)
        {
            return _Schluesselspalten
                .Select(x => Filterkriterium.FilterkriteriumFuer(Filtertyp.Und, Operator.Gleich, x.Name, x.GetValue(element)))
                .ToList();
        }

        protected override void _DefiniereGenerierteSqlStatements()
        {
            _SqlSelectAlle = "SELECT * FROM dbo." + _Tabelle + " WHERE " + (_MitMandant ? _Tabelle + "_mandant = @Mandant " : "1 = 1 ") + PlatzhalterWhere;
        }
    }
}
