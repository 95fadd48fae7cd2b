/*
 * Treats a name as valid when Path.GetFullPath accepts it; an empty name passes.
 */
namespace TALMEVIO.Util.Validation;

public static class FileNameValidation
{
    public static bool IsValid(string fileName)
    {
        if (string.IsNullOrEmpty(fileName))
        {
            return true;
        }

        // Any exception from GetFullPath means invalid; the specific catches return the same
        // result as the general one.
        try
        {
            Path.GetFullPath(fileName);
        }
        catch (ArgumentException)
        {
            return false;
        }
        catch (System.Security.SecurityException)
        {
            return false;
        }
        catch (NotSupportedException)
        {
            return false;
        }
        catch (PathTooLongException)
        {
            return false;
        }
        catch
        {
            return false;
        }

        return true;
    }
}
