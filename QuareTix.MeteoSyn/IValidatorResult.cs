/*
 * Read-only result of validating one field: its name, validity and message.
 */
namespace QuareTix.MeteoSyn
{
    public interface IValidatorResult
    {
        string FieldName { get; }

        bool IsValid { get; }

        string ValidationMessage { get; }
    }
}
