/*
 * Holds two classes. AttrImplementation is a thin service whose behaviour comes from
 * ImplementationenBasis and the mapper it is given. AuftragsBuchungDispoEkKonditionenWandler
 * groups Bpag positions by order number, article group, variant and running number. It produces
 * one booking per distinct group, and each booking holds one entry per position in that group.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GlobaleDefinitionen;
using ElvoNex.Datenzugriff;

namespace Implementationen
{
    public class AttrImplementation : ImplementationenBasis<Attr, IAttrMapper>, IAttrService
    {
        /// <summary>
        /// With no arguments, the mapper comes from DatenMapperFabrik.
        /// </summary>
        public AttrImplementation()
            : base(DatenMapperFabrik.Erzeuge<IAttrMapper>())
        { }

        public AttrImplementation(IAttrMapper mapper)
            : base(mapper)
        { }

        /// <summary>
        /// Passes an explicit session factory to the base class along with the mapper.
        /// </summary>
        public AttrImplementation(IAttrMapper mapper, IDbSessionFactory sessionFactory)
            : base(mapper, sessionFactory)
        { }
    }
}

namespace ElvoNex.Implementationen.Artikelverwaltung
{
	/// <summary>
	/// Keeps its inputs and result in fields that each Wandle call overwrites, so two concurrent
	/// calls on one instance would share state.
	/// </summary>
	public class AuftragsBuchungDispoEkKonditionenWandler : IAuftragsBuchungDispoEkKonditionenWandler
	{
        private global::GlobaleDefinitionen.ServerParameter _ServerParameter;
        private IList<global::GlobaleDefinitionen.Bpag> _Positionen;
        private IList<global::GlobaleDefinitionen.Buchungen.BuchungDispoEkKonditionen> _Buchungen;

		public IList<global::GlobaleDefinitionen.Buchungen.BuchungDispoEkKonditionen> Wandle(global::GlobaleDefinitionen.ServerParameter serverParameter, IList<global::GlobaleDefinitionen.Bpag> positionen)
		{
			_Initialisiere(serverParameter, positionen);

			return _Wandle();
        }

        private void _Initialisiere(global::GlobaleDefinitionen.ServerParameter serverParameter, IList<global::GlobaleDefinitionen.Bpag> positionen)
        {
            _ServerParameter = serverParameter;
            _Positionen = positionen;
            // A new list on every call keeps results from an earlier call out of the returned
            // list.
            _Buchungen = new List<global::GlobaleDefinitionen.Buchungen.BuchungDispoEkKonditionen>();
        }

        private IList<global::GlobaleDefinitionen.Buchungen.BuchungDispoEkKonditionen> _Wandle()
        {
            // Distinct on the anonymous type compares all four properties by value. For example,
            // positions keyed (1,10,2,1), (1,10,2,1) and (1,10,2,2) yield two keys and so two
            // bookings. An empty input yields an empty list.
            var schluessel = _Positionen.Select(p => new { p.bpag_bestnr, p.bpag_key_agru, p.bpag_key_aaus, p.bpag_lfd_nr })
                .Distinct()
                .ToList();

            foreach (var key in schluessel)
            {
                _Buchungen.Add(_ErstelleFuer(key.bpag_bestnr, key.bpag_key_agru, key.bpag_key_aaus, key.bpag_lfd_nr));
            }

            // Returns the field list itself, which the next Wandle call replaces but does not
            // clear.
            return _Buchungen;
        }

        private global::GlobaleDefinitionen.Buchungen.BuchungDispoEkKonditionen _ErstelleFuer(Int32 bestellNr, Int32 keyAgru, Byte keyAaus, Int16 lfdNr)
        {
            // Rescans every position for each key, so the work grows with keys times positions.
            var relevantePositionen = _Positionen.Where(p => p.bpag_bestnr == bestellNr
                && p.bpag_key_agru == keyAgru
                && p.bpag_key_aaus == keyAaus
                && p.bpag_lfd_nr == lfdNr).ToList();

            var zuBuchen = new global::GlobaleDefinitionen.Buchungen.BuchungDispoEkKonditionen
            {
                Parameter = _ServerParameter,
                BestNr = bestellNr,
                KeyAgru = keyAgru,
                KeyAaus = keyAaus,
                LfdNr = lfdNr,
                Positionen = _ErstellePositionen(relevantePositionen)
            };

            return zuBuchen;
        }

        private IList<global::GlobaleDefinitionen.Buchungen.BuchungDispoEkKonditionenPosition> _ErstellePositionen(IEnumerable<global::GlobaleDefinitionen.Bpag> positionen)
        {
            var zuErgeben = new List<global::GlobaleDefinitionen.Buchungen.BuchungDispoEkKonditionenPosition>();

            foreach (var position in positionen)
            {
                zuErgeben.Add(new global::GlobaleDefinitionen.Buchungen.BuchungDispoEkKonditionenPosition
                {
                    // KeyWpag is always 0, and a null bpag_key_akez becomes 0.
                    KeyFili  = position.bpag_key_fili,
                    PosRef       = position.bpag_pos_ref,
                    EkBrutto     = position.bpag_ek_brutto,
                    EkNetto      = position.bpag_ek,
                    EkKosten     = position.bpag_ek_kosten,
                    KeyWpag      = 0,
                    KeyAkez      = position.bpag_key_akez ?? 0
                });
            }

            return zuErgeben;
        }

    }
}
