/*
 * Finds the display sizes for a minimum and a maximum position reference within one size run. It
 * validates its inputs, clears both results, then loads the matching Grps rows through the Grps
 * service. The filter combines the size run with an OR group of the two position references. Each
 * matching row's grps_groesse is copied into MinGroesse or MaxGroesse, and the results stay empty
 * strings when no reference is set or no row matches.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Implementationen;
using GlobaleDefinitionen;

namespace Implementationen
{
	public class ArtikelMinMaxGroessenErmittler : IArtikelMinMaxGroessenErmittler
	{
		public string MinGroesse { get; private set; }
		public string MaxGroesse { get; private set; }

		private readonly IGrpsService _GrpsService;

		public ArtikelMinMaxGroessenErmittler() : this(new GrpsImplementation())
		{ }

		public ArtikelMinMaxGroessenErmittler(IGrpsService grpsService)
		{
			_GrpsService = grpsService;
		}

		public void ErmittelGroessenFuer(ServerParameter serverParameter, byte? minposref, byte? maxposref,
										 string groessengang)
		{
			_PruefeParameter(serverParameter, groessengang);
			_InitGroessen();

			// Both references null or zero means there is nothing to look up; for example,
			// minposref 0 and maxposref null return with empty results.
			if ((minposref == null || minposref == 0) && (maxposref == null || maxposref == 0))
			{
				return;
			}

			List<Filterkriterium> filterlist = _ErstelleFilter(minposref, maxposref, groessengang);
			var grunddatenGroessen = _GrpsService.HoleAlleFuerFilter(serverParameter, filterlist);

			if (grunddatenGroessen == null || !grunddatenGroessen.Any()) return;

			foreach (Grps groesse in grunddatenGroessen)
			{
				_WeiseGroessenZu(minposref, maxposref, groesse);
			}
		}

		private void _WeiseGroessenZu(byte? minposref, byte? maxposref, Grps groesse)
		{
			// Both checks run on each row, so equal references set both results from the same row.
			// If several rows match one reference, the last one wins.
			if (groesse.grps_pos_ref == minposref)
			{
				MinGroesse = groesse.grps_groesse;
			}

			if (groesse.grps_pos_ref == maxposref)
			{
				MaxGroesse = groesse.grps_groesse;
			}
		}

		private void _InitGroessen()
		{
			MinGroesse = string.Empty;
			MaxGroesse = string.Empty;
		}

		private static void _PruefeParameter(ServerParameter serverParameter, string groessengang)
		{
			if (serverParameter == null)
			{
				throw new ArgumentNullException("serverParameter");
			}

			if (string.IsNullOrWhiteSpace(groessengang))
			{
				throw new ArgumentNullException("groessengang");
			}
		}

		private List<Filterkriterium> _ErstelleFilter(byte? minposref, byte? maxposref, string groessengang)
		{
			var filteringList = new List<Filterkriterium>
									{
										new Filterkriterium
											{
												Operator = "=",
												Tabellenfeld = "grps_gg",
												Wert = groessengang,
												Filtertyp = Filtertyp.Where
											}
									};

            // Nested criterion whose FilterListe holds the OR conditions. When called from
            // ErmittelGroessenFuer, at least one reference is non-null here, so this group is
            // added.
            var oderListe = new Filterkriterium { FilterListe = new List<Filterkriterium>() };

            if (minposref != null)
            {
                oderListe.FilterListe.Add(_ErstellPosRefFilter(minposref));
            }

            if (maxposref != null)
            {
                oderListe.FilterListe.Add(_ErstellPosRefFilter(maxposref));
            }

            if (oderListe.FilterListe.Any())
            {
                filteringList.Add(oderListe);
            }

			return filteringList;
		}

		private Filterkriterium _ErstellPosRefFilter(byte? posref)
		{
			return new Filterkriterium
					   {
						   Operator = " = ",
						   Tabellenfeld = "grps_pos_ref",
						   Wert = posref,
						   Filtertyp = Filtertyp.OR
					   };
		}
	}
}
