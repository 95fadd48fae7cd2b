/*
 * Refers to another slice by its ArrayMax and Scroll values.
 */
namespace TALMEVIO.Migration.WebApi.Models.Metadata;

public class ArraySliceReference
{
	public int ArrayMax { get; set; }

	public int Scroll { get; set; }
}
