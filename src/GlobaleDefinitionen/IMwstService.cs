namespace GlobaleDefinitionen
{
    /// <summary>Die Mehrwertsteuersaetze (mwst).</summary>
    public interface IMwstService : IImplementation<Mwst>
    {
        /// <summary>Der heute gueltige Satz der Kennzeichen mit dem Mehrwertsteuertyp (mwkz_mwst_typ); null, wenn es keinen gibt.</summary>
        Mwst HoleFuerMandantUndMwkzTyp(ServerParameter parameter, short mwkzTyp);
    }
}
