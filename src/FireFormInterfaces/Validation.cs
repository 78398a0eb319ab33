namespace FireFormInterfaces
{
    public interface IFormValidation
    {
        ValidationResult Validate();
    }

    /// <summary>
    /// The outcome of one form's validation: its Id, whether it is valid, and the per-field
    /// messages as a JSON-like string.
    /// </summary>
    public class ValidationResult
    {
        public ValidationResult(long id, bool isValid, string message)
        {
            Id = id;
            IsValid = isValid;
            Message = message;
        }

        public long Id { get; }
        public bool IsValid { get; }
        public string Message { get; }
    }

    /// <summary>
    /// One check on one field, passed or failed. Equal checks compare equal.
    /// </summary>
    public record FieldValidation(string Field, bool IsValid, string Message);
}
