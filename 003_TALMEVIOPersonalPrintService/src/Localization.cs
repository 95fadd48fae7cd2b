/*
 * Declares two empty classes with no members.
 */
namespace TALMEVIO.PersonalPrint.Service;

public class Localization
{
}

public class ConfigLocalization
{
}
