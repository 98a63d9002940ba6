/*
 * Creates a data mapper for a requested interface type. Only IRvwKassenbonPositionMapper is
 * supported. A boolean server setting picks between RvwKassenbonPositionEncMapper (when true) and
 * RvwKassenbonPositionMapper.
 */
using System;
using Datenzugriff;
using ElvoNex.Datenzugriff;
using GlobaleDefinitionen;

namespace Implementationen.Artikelverwaltung
{
    public static class DatenMapperFabrik
    {
        public static T Erzeuge<T>(ServerParameter serverParameter, IDbZugriff dbZugriff)
        {
            // The setting is read before the type is checked, so an unsupported T still costs a
            // setting lookup before it throws.
            bool istDieDbVerschluesselt = _IstDieDbVerschluesselt(serverParameter, dbZugriff);

            if (typeof(T) == typeof(IRvwKassenbonPositionMapper))
                return (T) _ErzeugeRvwKassenbonPositionMapper(istDieDbVerschluesselt);

            throw new NotSupportedException(typeof(T).ToString());
        }

        private static object _ErzeugeRvwKassenbonPositionMapper(bool istDieDbVerschluesslt)
        {
            if (istDieDbVerschluesslt)
                return new RvwKassenbonPositionEncMapper();

            return new RvwKassenbonPositionMapper();
        }

        private static bool _IstDieDbVerschluesselt(ServerParameter serverParameter, IDbZugriff dbZugriff)
        {
            try
            {
                OptiImplementation optiImplementation = new OptiImplementation();
                optiImplementation.InitialisiereImplementation(dbZugriff);

                // An absent setting counts as false.
                return optiImplementation.HoleBoolWertMitDefault(serverParameter, 5010, false);
            }
            catch (Exception exception)
            {
                // Any failure is logged, with "User" standing in for a null user id, and the plain
                // mapper is then used.
                ElvoNex.LogSchreiber.SchreibeException(exception, serverParameter.UserId ?? "User", "IPOS");
                return false;
            }
        }
    }
}
