namespace GlobaleDefinitionen
{
    /// <summary>Stammdaten Form (form).</summary>
    public interface IFormService : IImplementation<Form>
    {
    }
}
