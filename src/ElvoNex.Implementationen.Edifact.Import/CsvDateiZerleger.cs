using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;

namespace ElvoNex.Implementationen.Edifact.Import
{
    /// <summary>
    /// Zerlegt eine CSV-Datei in Zeilen vom Typ T: die erste Zeile ist die Kopfzeile, leere Zeilen zaehlen nicht; die Felder einer Zeile gehen
    /// der Reihe nach in die Text-Eigenschaften von T (in ihrer Reihenfolge in der Klasse), Felder darueber hinaus bleiben unbeachtet.
    /// Eine Zeile mit weniger Feldern ist fehlerhaft.
    /// </summary>
    public class CsvDateiZerleger<T> : ICsvDateiZerleger<T> where T : new()
    {
        private readonly List<PropertyInfo> _Spalten = typeof(T).GetProperties()
            .Where(x => x.CanWrite && x.PropertyType == typeof(string))
            .OrderBy(x => x.MetadataToken)
            .ToList();

        public char Trennzeichen { get; set; }

        public bool ZeilenEinzelnImportieren { get; set; }

        public event Action<T, string> TrageOriginalzeileEin;
        public event Action<T, string, string> TrageFehlerEin;

        public IList<T> Zerlege(string dateiname)
        {
            var zeilen = File.ReadAllLines(dateiname.Replace('\\', Path.DirectorySeparatorChar), Encoding.Default);
            var ergebnis = new List<T>();
            for (var nummer = 2; nummer <= zeilen.Length; nummer++)
            {
                var zeile = zeilen[nummer - 1];
                if (zeile.Trim().Length > 0)
                {
                    ergebnis.Add(_Zerlege(zeile, nummer));
                }
            }
            return ergebnis;
        }

        private T _Zerlege(string zeile, int nummer)
        {
            var element = new T();
            var felder = zeile.Split(Trennzeichen);
            if (felder.Length < _Spalten.Count)
            {
                var fehler = string.Format("Die Zeile {0} hat {1} statt {2} Spalten.", nummer, felder.Length, _Spalten.Count);
                if (!ZeilenEinzelnImportieren)
                {
                    throw new InvalidDataException(fehler);
                }
                TrageFehlerEin?.Invoke(element, zeile, fehler);
                return element;
            }
            for (var i = 0; i < _Spalten.Count; i++)
            {
                _Spalten[i].SetValue(element, felder[i]);
            }
            TrageOriginalzeileEin?.Invoke(element, zeile);
            return element;
        }
    }
}
