namespace TALMEVIO.PersonalPrint.Service.Services.Validators;

/// <summary>
/// Outcome of one or more audit configuration checks: valid, or invalid with the reasons.
/// Combining results changes this instance and returns it, for chaining.
/// </summary>
public class AuditValidationResult
{
    private readonly List<string> _errors = new();

    public bool IsValid { get; private set; }

    public static AuditValidationResult Valid() => new() { IsValid = true };

    public static AuditValidationResult Invalid(string error)
    {
        var result = new AuditValidationResult();
        result._errors.Add(error);
        return result;
    }

    /// <summary>
    /// Both must be valid; the reasons of both are kept.
    /// </summary>
    public AuditValidationResult AddResult(AuditValidationResult other)
    {
        IsValid &= other.IsValid;
        _errors.AddRange(other._errors);
        return this;
    }

    /// <summary>
    /// Either may be valid; a valid other result clears this one's reasons.
    /// </summary>
    public AuditValidationResult OrResult(AuditValidationResult other)
    {
        if (other.IsValid)
        {
            IsValid = true;
            _errors.Clear();
        }

        return this;
    }

    public override string ToString() => string.Join("; ", _errors);
}
