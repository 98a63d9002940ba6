/*
 * Service for price module action heads that passes reads straight to its mapper and prepares
 * heads before saving. Speichere moves the end date to the last second of its day and gives a new
 * head a generated key and the next running number. It then saves the head and returns either the
 * mapper's errors or an object carrying the inserted key.
 */
using System;
using System.Collections.ObjectModel;
using System.Globalization;
using ElvoNex;
using ElvoNex.Datenzugriff;
using ElvoNex.Tools;
using GlobaleDefinitionen;


namespace Implementationen
{
	public class MpakImplementation : ImplementationenBasis<Mpak, IMpakMapper>, IMpakService, IImplementation<Mpak>
	{
        private readonly ISchluesselGenerator _SchluesselGenerator;



	    public MpakImplementation() : base(new MpakMapper())
	    {
	        // The parameterless constructor creates its own mapper and a key generator for "mpak".
	        _SchluesselGenerator = new SchluesselGenerator("mpak");
	    }

	    public MpakImplementation(IMpakMapper mapper, ISchluesselGenerator schluesselGenerator) : base(mapper)
	    {
	        _SchluesselGenerator = schluesselGenerator;
	    }

	    public MpakImplementation(IMpakMapper mapper, IDbSessionFactory sessionFactory, ISchluesselGenerator schluesselGenerator) : base(mapper, sessionFactory)
	    {
	        _SchluesselGenerator = schluesselGenerator;
	    }



		public ObservableCollection<Mpak> HoleAlleAktionen(ServerParameter serverParameter)
		{
			return Mapper.HoleAlle(serverParameter);
		}

	    public ObservableCollection<Mpak> HoleAlleNichtAbgelaufendenAktionen(ServerParameter serverParameter)
	    {
	        return Mapper.HoleAlleNichtAbgelaufendenAktionen(serverParameter);
	    }

	    public ObservableCollection<Mpak> HoleAlleAbgelaufendenAktionen(ServerParameter serverParameter)
	    {
	        return Mapper.HoleAlleAbgelaufendenAktionen(serverParameter);
	    }

	    public Mpak HoleKopfFuer(ServerParameter serverParameter, int keyMpak)
	    {
	        return Mapper.HoleKopfFuer(serverParameter, keyMpak);
	    }

		public override FehlerObjekt Speichere(ServerParameter parameter, Mpak mpak)
		{
		    try
		    {
		        if (mpak.mpak_bis.HasValue)
		        {
		            mpak.mpak_bis = _SetzeBisDatumUhrZeitAufTagesEnde(mpak);
		        }
                // Key and number are assigned before saving so the mapper stores them with the
                // head.
                var eingefuegterSchluessel = _TrageNeuenSchluesselInKopfEin(mpak, parameter);
                Mapper.Speichere(parameter, mpak);
                // Mapper errors take precedence; otherwise a new head returns its inserted key and
                // an existing head returns an empty FehlerObjekt.
                return Mapper.AktuelleFehlermeldungen != null && Mapper.AktuelleFehlermeldungen.HatFehler() ? Mapper.AktuelleFehlermeldungen : eingefuegterSchluessel;
            }
		    catch (Exception ex)
		    {
                // Any exception is logged under the user id and reported as a database error
                // instead of being rethrown.
                LogSchreiber.SchreibeException(ex, parameter.UserId, "Preismodul");
                return new FehlerObjekt(FehlerNummer.Datenbankfehler);
            }
		}

	    private DateTime? _SetzeBisDatumUhrZeitAufTagesEnde(Mpak mpak)
	    {
	        // A time such as 08:15 becomes 23:59:59 of the same day.
	        return mpak.mpak_bis?.Date.AddHours(23).AddMinutes(59).AddSeconds(59);
	    }

        private FehlerObjekt _TrageNeuenSchluesselInKopfEin(Mpak kopf, ServerParameter parameter)
		{
			if(kopf.Status != ElementStatus.Neu)
			{
				return new FehlerObjekt();
			}
			kopf.mpak_key_mpak = _SchluesselGenerator.HoleSchluesselFuer(parameter);
			kopf.mpak_nummer = Mapper.ErmittleNaechsteLaufendeNummer(parameter);
			return new FehlerObjekt { EingefuegterSchluessel = _ErstelleEingefuegtenSchluessel(kopf) };
		}

        private string _ErstelleEingefuegtenSchluessel(Mpak kopf)
	    {
	        // The invariant culture keeps the key free of culture-specific formatting; key 42 with
	        // number 7 gives "42,7".
	        return kopf.mpak_key_mpak.ToString(CultureInfo.InvariantCulture) + "," + kopf.mpak_nummer;
	    }
	}
}
