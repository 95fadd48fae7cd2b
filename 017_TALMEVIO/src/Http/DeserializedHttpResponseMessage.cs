using System.Net.Http;
namespace TALMEVIO.Http
{
	/// <summary>
	/// Pairs the raw response with its parsed body so callers can still check status and headers.
	/// </summary>
	public class DeserializedHttpResponseMessage<TResult> where TResult : class
	{
		/// <summary>
		/// Shorthand to check if <see cref="ResponseMessage" /> IsSuccessStatusCode and <see cref="DeserializedContent" /> is not null
		/// </summary>
		public bool IsSuccessful => ResponseMessage.IsSuccessStatusCode && DeserializedContent is not null;

		/// <summary>
		/// The response message JSON content deserialized into <see cref="TResult" />, or null of deserialization fails
		/// </summary>
		public TResult? DeserializedContent { get; set; }

		/// <summary>
		/// The original response message
		/// </summary>
		public HttpResponseMessage ResponseMessage { get; set; } = default!;
	}

	public static class DeserializedHttpResponseMessageExtensions
	{
		/// <summary> Shorthand to await on the task and call .ToDeserializedContent () </summary>
		public static async Task<TResult?> ToDeserializedContentAsync<TResult> (this Task<DeserializedHttpResponseMessage<TResult>> responseMessageTask) where TResult : class
		{
			var result = await responseMessageTask;
			// Returns null both for error status codes and for bodies that deserialize to null.
			return result.IsSuccessful ? result.DeserializedContent : default;
		}
	}
}
