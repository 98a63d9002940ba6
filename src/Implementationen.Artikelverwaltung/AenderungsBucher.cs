/*
 * Books the changes made to an article. It checks stock quantities and asks the change finder for
 * the differences against the stored article. It refuses the booking when stock bookings exist and
 * a change touches bkor_gg or bkor_key_lief; otherwise it updates the EDI assignment and hands the
 * changes to the executor. InitialisiereBucher must run first, because each collaborator only gets
 * its database access there. LadeOriginalartikel must run before Buche, because the change finder
 * compares against the article it loaded then.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ElvoNex.Datenzugriff;
using ElvoNex.GlobaleDefinitionen.Artikelverwaltung;
using GlobaleDefinitionen;

namespace Implementationen.Artikelverwaltung
{
  /// <summary>
  /// Klasse zur Ermittlung und Durchführung von Änderungen zu einem Artikel
  /// </summary>
  public class AenderungsBucher : IAenderungsBucher
  {
    #region Felder

    /// <summary>
    /// The quantity checker also carries the HatBestandsbuchungen flag, which decides whether
    /// bkor_gg or bkor_key_lief changes may be booked.
    /// </summary>
    private readonly IMengenPruefer _MengenPruefer;
    private readonly IAenderungsErmittler _AenderungsErmittler;
    private readonly IAenderungsAusfuehrer _AenderungsAusfuehrer;
    private readonly IEdiZuordnungAusAenderungAktualisierer _EdiZuordnungAusAenderungAktualisierer;

    #endregion

    #region Konstruktoren

    /// <summary>
    /// Standard-Konstruktor
    /// </summary>
    public AenderungsBucher()
      : this(new MengenPruefer(),
             new AenderungsErmittler(),
             new AenderungsAusfuehrer(),
             Fabriken.EdiFabrik().Erzeuge<IEdiZuordnungAusAenderungAktualisierer>()) { }

    /// <summary>
    /// Konstruktor
    /// </summary>
    public AenderungsBucher(IMengenPruefer mengenPruefer,
                            IAenderungsErmittler aenderungsErmittler,
                            IAenderungsAusfuehrer aenderungsAusfuehrer,
                            IEdiZuordnungAusAenderungAktualisierer ediZuordnungsAktualisierer)
    {
      _MengenPruefer = mengenPruefer;
      _AenderungsErmittler = aenderungsErmittler;
      _AenderungsAusfuehrer = aenderungsAusfuehrer;
      _EdiZuordnungAusAenderungAktualisierer = ediZuordnungsAktualisierer;
    }

    #endregion

    #region Interface IAenderungsBucher

    public void InitialisiereBucher(IDbZugriff dbZugriff)
    {
      _MengenPruefer.Initialisiere(dbZugriff);
      _AenderungsErmittler.Initialisiere(dbZugriff);
      _AenderungsAusfuehrer.Initialisiere(dbZugriff);
      _EdiZuordnungAusAenderungAktualisierer.Initialisiere(dbZugriff);
    }

    /// <summary>
    /// Loads the stored version of the article into the change finder, which keeps it as the
    /// baseline that Ermittle later compares against.
    /// </summary>
    public GlobaleDefinitionen.FehlerObjekt LadeOriginalartikel(GlobaleDefinitionen.ServerParameter paramter,
                                                                Artikeldaten artikel)
    {
      return _AenderungsErmittler.LadeOriginalartikel(paramter, artikel);
    }


    public FehlerObjekt Buche(ServerParameter parameter, Artikeldaten artikel)
    {
      // Runs the quantity check first so that HatBestandsbuchungen reflects this article before
      // the changes are judged.
      _PruefeMengenFuer(parameter, artikel);
      IList<Aenderung> aenderungen = _AenderungsErmittler.Ermittle(parameter, artikel);
      if (_MengenPruefer.HatBestandsbuchungen && aenderungen != null) {
        // Reached only when stock bookings exist, at least one change carries a Bkor entry, and
        // one of the changes targets bkor_gg or bkor_key_lief.
        if (aenderungen.Any(x => x.Bkor != null) && !_DarfGebuchtWerden(aenderungen)) {
          if (_DarfGebuchtWerden(aenderungen)) {
            return new FehlerObjekt {
              Fehlermeldungen = new List<Fehler> {
                new Fehler {
                  Fehlermeldung =
                    String.Format("Es konnten keine Änderungen für Artikel mit KeyAgru: {0} festgestellt werden. BKOR-Änderungen vorhanden: {1}",
                                  artikel.Grunddaten.agru_key_agru,
                                  aenderungen.Any(_IstGgOderLiefAenderung)),
                  Fehlernummer = FehlerNummer.KeinedatenVorhanden
                }
              }
            };
          }

          // On this path the booking is refused, and neither the EDI update nor the executor is
          // called.
          return new FehlerObjekt(FehlerNummer.BkorProblemNichtUnterstuetzt);
        }
      }

      // Bookings through this overload are always marked as retroactive.
      var info = new AenderungsInfo {Rueckwirkend = true};
      return _Buche(parameter, artikel, info, aenderungen);
    }

    public FehlerObjekt Buche(ServerParameter parameter,
                              Artikeldaten artikel,
                              AenderungsInfo info)
    {
      IList<Aenderung> aenderungen = _AenderungsErmittler.Ermittle(parameter, artikel);
      // Sets the flag directly instead of running the quantity check, so any bkor_gg or
      // bkor_key_lief change is refused here whatever the actual stock.
      _MengenPruefer.HatBestandsbuchungen = true;
      return _DarfGebuchtWerden(aenderungen)
               ? _Buche(parameter, artikel, info, aenderungen)
               : new FehlerObjekt(FehlerNummer.BkorProblemNichtUnterstuetzt);
    }

    #endregion

    #region private Methoden

    private FehlerObjekt _Buche(ServerParameter parameter,
                                Artikeldaten artikel,
                                AenderungsInfo info,
                                IList<Aenderung> aenderungen)
    {
      // No changes means nothing to do: an empty error object is returned, and neither the EDI
      // update nor the executor runs.
      if (aenderungen == null || (aenderungen.Count == 0)) {
        return new FehlerObjekt();
      }

      // The EDI assignment is updated from the change list before the executor applies the same
      // list under the article's agru and aaus keys.
      _EdiZuordnungAusAenderungAktualisierer.Aktualisiere(parameter, artikel, aenderungen);
      return _AenderungsAusfuehrer.Aendere(parameter, artikel.Grunddaten.agru_key_agru,
                                           artikel.Ausfuehrung.aaus_key_aaus, aenderungen, info);
    }

    private bool _DarfGebuchtWerden(IEnumerable<Aenderung> aenderungen)
    {
      // Example: without stock bookings the result is true for any list; with stock bookings, a
      // list holding one change on bkor_key_lief gives false.
      return !_MengenPruefer.HatBestandsbuchungen || !_WurdeGgOderLieferantGeaendert(aenderungen);
    }

    private bool _WurdeGgOderLieferantGeaendert(IEnumerable<Aenderung> aenderungen)
    {
      return aenderungen != null && aenderungen.Any(_IstGgOderLiefAenderung);
    }

    private bool _IstGgOderLiefAenderung(Aenderung aenderung)
    {
      // Compares the field name exactly, so only these two spellings count, and changes without a
      // Bkor entry never match.
      return aenderung.Bkor != null &&
             (aenderung.Bkor.Feldname == "bkor_gg" || aenderung.Bkor.Feldname == "bkor_key_lief");
    }

    private void _PruefeMengenFuer(ServerParameter parameter, Artikeldaten artikel)
    {
      _MengenPruefer.Pruefe(parameter, artikel.Grunddaten.agru_key_agru, artikel.Ausfuehrung.aaus_key_aaus);
    }

    #endregion
  }
}
