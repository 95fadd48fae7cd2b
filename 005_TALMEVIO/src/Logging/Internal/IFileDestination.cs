/*
 * Exposes the path and name of the file a destination currently uses.
 */
namespace TALMEVIO.Logging.Internal
{
	public interface IFileDestination
	{
		string CurrentFilePath { get; }
		string CurrentFileName { get; }
	}
}
