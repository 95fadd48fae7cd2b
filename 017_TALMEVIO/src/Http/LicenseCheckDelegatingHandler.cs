using System.Net;
using System.Text.Json;

namespace TALMEVIO.Http
{
	/// <summary>
	/// Provides a DelegatingHandler which reads every error answer of the service and throws
	/// <see cref="HttpProductNotLicensedException" /> when it says the product is not licensed: status 402 Payment
	/// Required, or an error body whose "error" or "errorCode" is "notLicensed". Other answers pass on unchanged.
	/// </summary>
	public class LicenseCheckDelegatingHandler : DelegatingHandler
	{
		/// <summary>
		/// The error value the services send for a client without a licence for the resource.
		/// </summary>
		private const string NotLicensedError = "notLicensed";

		protected override async Task<HttpResponseMessage> SendAsync (HttpRequestMessage request, CancellationToken cancellationToken)
		{
			var rsp = await base.SendAsync (request, cancellationToken);
			if (rsp.IsSuccessStatusCode)
				return rsp;

			// Buffered so that handlers further out can still read the body of an answer that is let through.
			await rsp.Content.LoadIntoBufferAsync ();
			var responseString = await rsp.Content.ReadAsStringAsync (cancellationToken);

			string? description = null;
			var notLicensed = rsp.StatusCode == HttpStatusCode.PaymentRequired
			                  || IsNotLicensedError (responseString, out description);
			if (!notLicensed)
				return rsp;

			var statusCode = rsp.StatusCode;
			rsp.Dispose ();
			var ex = new HttpProductNotLicensedException (string.IsNullOrWhiteSpace (description)
				                                              ? $"{(int)statusCode} - The product is not licensed for this request."
				                                              : description)
			{
				Data = { ["StatusCode"] = statusCode }
			};
			if (!string.IsNullOrEmpty (responseString))
				ex.Data["ResponseString"] = responseString;

			throw ex;
		}

		/// <summary>
		/// True when the body is a JSON object whose "error" or "errorCode" (names in any case) is "notLicensed";
		/// description is then its "errorDescription", if any.
		/// </summary>
		private static bool IsNotLicensedError (string? responseString, out string? description)
		{
			description = null;
			if (string.IsNullOrWhiteSpace (responseString))
				return false;

			try
			{
				using var document = JsonDocument.Parse (responseString);
				if (document.RootElement.ValueKind != JsonValueKind.Object)
					return false;

				var notLicensed = false;
				foreach (var property in document.RootElement.EnumerateObject ())
				{
					if (property.Value.ValueKind != JsonValueKind.String)
						continue;

					if (property.Name.Equals ("error", StringComparison.OrdinalIgnoreCase)
					    || property.Name.Equals ("errorCode", StringComparison.OrdinalIgnoreCase))
						notLicensed |= NotLicensedError.Equals (property.Value.GetString (), StringComparison.OrdinalIgnoreCase);
					else if (property.Name.Equals ("errorDescription", StringComparison.OrdinalIgnoreCase))
						description = property.Value.GetString ();
				}

				return notLicensed;
			}
			catch (JsonException)
			{
				// A body that is not JSON says nothing about the licence.
				return false;
			}
		}
	}
}
