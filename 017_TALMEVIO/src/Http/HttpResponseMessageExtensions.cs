namespace TALMEVIO.Http
{
	public static class HttpResponseMessageExtensions
	{
		/// <summary>
		/// Shorthand to await the provided <see cref="HttpResponseMessage"/> task, then deserialize its JSON content into <see cref="TResult"/>
		/// </summary>
		public static async Task<DeserializedHttpResponseMessage<TResult>?> DeserializeAsync<TResult> (this Task<HttpResponseMessage> messageTask, IJsonObjectSerializer serializer) where TResult : class
		{
			var msg = await messageTask;
			// Passes the awaited response to the overload below, which does the null checks.
			return await msg.DeserializeAsync<TResult> (serializer);
		}

		/// <summary>
		/// If <see cref="HttpResponseMessage"/> IsSuccessStatusCode, reads json into <see cref="TResult"/>
		/// </summary>
		public static async Task<DeserializedHttpResponseMessage<TResult>?> DeserializeAsync<TResult> (this HttpResponseMessage message, IJsonObjectSerializer serializer) where TResult : class
		{
			ArgumentNullException.ThrowIfNull (serializer);
			ArgumentNullException.ThrowIfNull (message);

			// Error responses are never parsed; DeserializedContent stays null, so IsSuccessful is
			// false.
			if (!message.IsSuccessStatusCode)
			{
				return new DeserializedHttpResponseMessage<TResult>
				{
					ResponseMessage = message
				};
			}
			
			// The whole body is buffered as a string before it is deserialized.
			var stringContent = await message.Content.ReadAsStringAsync ();
			var typedContent = serializer.DeserializeJson<TResult> (stringContent);

			return new DeserializedHttpResponseMessage<TResult>
			{
				DeserializedContent = typedContent,
				ResponseMessage = message
			};
		}
	}
}
