/*
 * Paging metadata: a nullable ArrayMax, start and stop indexes and total count, plus First, Next,
 * Previous and Last references to other slices.
 */
namespace TALMEVIO.Migration.WebApi.Models.Metadata;

public class ArraySlice
{
	public int? ArrayMax { get; set; }

	public int? StartIndex { get; set; }

	public int? StopIndex { get; set; }

	public int? TotalItems { get; set; }

	public ArraySliceReference First { get; set; }

	public ArraySliceReference Next { get; set; }

	public ArraySliceReference Previous { get; set; }

	public ArraySliceReference Last { get; set; }
}
