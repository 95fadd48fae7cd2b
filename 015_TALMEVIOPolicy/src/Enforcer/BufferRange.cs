namespace TALMEVIO.Policy.Enforcer
{
  /// <summary>
  /// Class to represent a range of a byte buffer, similar to an iterator range in C++.
  /// </summary>
  public class BufferRange
  {
    /// <summary>
    /// Gets the index into the buffer where this range begins.
    /// </summary>
    public int BeginIndex { get; set; }

    /// <summary>
    /// Gets the number of bytes that are in this range.
    /// </summary>
    public int Length { get; set; }

    /// <summary>
    /// Initializes a new instance from the provided values.
    /// </summary>
    /// <param name="idx_">The index into the buffer that this range starts at.</param>
    /// <param name="len_">The number of bytes that this range represents.</param>
    public BufferRange(int idx_, int len_)
    {
      // No bounds are checked here; callers must keep BeginIndex plus Length within the buffer.
      BeginIndex = idx_;
      Length = len_;
    }
  }
}
