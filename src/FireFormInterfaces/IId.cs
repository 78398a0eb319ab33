namespace FireFormInterfaces
{
    /// <summary>
    /// A stored form is keyed by its Id.
    /// </summary>
    public interface IId
    {
        long Id { get; set; }
    }
}
