namespace ElvoNex.Datenzugriff
{
    /// <summary>Die Parameter von SWR_ErzeugeFedasGg: der FEDAS-Groessengang, sein Bezugsgroessengang und seine Herkunft.</summary>
    public interface IBuchungsparameterSwrErzeugeFedasGg : IBuchungsparameter
    {
        string FedasGg { get; set; }
        string FedasRefGg { get; set; }
        byte Herkunft { get; set; }
    }
}
