namespace FireFormInterfaces.Forms2023
{
    /// <summary>
    /// A 2023 Form 1095-B, as the data operations and print layouts take it.
    /// </summary>
    public interface I_1095_B : IId
    {
    }
}
