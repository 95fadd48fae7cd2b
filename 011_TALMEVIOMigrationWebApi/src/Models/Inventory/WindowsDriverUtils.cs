/*
 * Converts raw numeric devmode values into the paper size, default source and media type enums.
 * Each returns true with the cast value when the enum defines it, and false with Unspecified
 * otherwise.
 */
namespace TALMEVIO.Migration.WebApi.Models.Inventory;

public static class DevModeDmPaperSizeFunctions
{
	public static bool FromShort(short value, out DevModeDmPaperSize result)
	{
		// Enum.IsDefined requires the boxed short to match the enum's underlying type, and throws
		// rather than returning false if it does not.
		if (System.Enum.IsDefined(typeof(DevModeDmPaperSize), value))
		{
			result = (DevModeDmPaperSize)value;
			return true;
		}
		result = DevModeDmPaperSize.Unspecified;
		return false;
	}
}

public static class DevModeDmDefaultSourceFunctions
{
	public static bool FromShort(short value, out DevModeDmDefaultSource result)
	{
		if (System.Enum.IsDefined(typeof(DevModeDmDefaultSource), value))
		{
			result = (DevModeDmDefaultSource)value;
			return true;
		}
		result = DevModeDmDefaultSource.Unspecified;
		return false;
	}
}

public static class DevModeDmMediaTypeFunctions
{
	public static bool FromInt(int value, out DevModeDmMediaType result)
	{
		if (System.Enum.IsDefined(typeof(DevModeDmMediaType), value))
		{
			result = (DevModeDmMediaType)value;
			return true;
		}
		result = DevModeDmMediaType.Unspecified;
		return false;
	}
}
