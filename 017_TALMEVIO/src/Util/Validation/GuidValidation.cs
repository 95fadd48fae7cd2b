/*
 * Accepts a Guid value, or a string that Guid.TryParse can read; anything else fails.
 */
namespace TALMEVIO.Util.Validation;

public static class GuidValidation
{
    public static bool IsValid(object possibleGuid)
    {
        if (possibleGuid is Guid)
        {
            return true;
        }

        return Guid.TryParse(possibleGuid as string, out _);
    }
}
