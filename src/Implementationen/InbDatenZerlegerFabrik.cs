/*
 * Chooses the parser for an import record by its import type. Cash register and MDE records get a
 * new parser on every call, while ACA records share one parser per factory, cached in
 * _ZerlegerListe, so header values stored by it reach later detail records. Unknown types throw
 * NotSupportedException carrying the numeric type.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Linq;
using GlobaleDefinitionen;


namespace Implementationen
    {
    public class InbDatenZerlegerFabrik : IInbDatenZerlegerFabrik
        {
        #region Declarations

        /// <summary>
        /// These are static and can be reassigned within the assembly, so a replacement affects
        /// every factory instance until Reset restores the defaults.
        /// </summary>
        internal static Func<IInbDatenZerleger>          _Kasse = () => new InbDatenZerlegerKasse();
        internal static Func<IInbDatenZerleger>          _Mde   = () => new InbDatenZerlegerMde();
        internal static Func<IInbDatenZerleger>          _Aca    = () => new InbDatenZerlegerAca();

        private IList<IInbDatenZerleger> _ZerlegerListe;
        #endregion


        #region Methods


        public InbDatenZerlegerFabrik()
            {
            _ZerlegerListe = new List<IInbDatenZerleger>();
            }


        /// <summary>
        /// Also clears the cache, so the next ACA request builds a fresh parser without any stored
        /// header.
        /// </summary>
        public void Reset()
            {
            _ZerlegerListe = new List<IInbDatenZerleger>();
            _Kasse    = () => new InbDatenZerlegerKasse();
            _Mde      = () => new InbDatenZerlegerMde();
            _Aca       = () => new InbDatenZerlegerAca();
            }


        public IInbDatenZerleger Erzeuge(Imda imda)
            {
            if (imda.imda_importtyp == (byte)ImportTypKabp.ImportKasse)
                {
                return _Kasse();
                }

            if (imda.imda_importtyp == (byte)ImportTypKabp.ImportMde)
                {
                return _Mde();
                }

            if (imda.imda_importtyp == (byte)ImportTypKabp.ImportAca)
                {
                return _ErzeugeAcaZerleger();
                }

            throw new NotSupportedException(imda.imda_importtyp.ToString(CultureInfo.InvariantCulture));
            }


        private IInbDatenZerleger _ErzeugeAcaZerleger()
            {
            // Matches the exact runtime type InbDatenZerlegerAca.
            IInbDatenZerleger zerleger = _ZerlegerListe.FirstOrDefault(z => z.GetType() == typeof(InbDatenZerlegerAca));
            
            if (zerleger == null)
                {
                zerleger = _Aca();
                _ZerlegerListe.Add(zerleger);
                }

            return zerleger;
            }
        #endregion
        }
    }
