using TALMEVIO.VPSX.Exceptions;
using TALMEVIO.VPSX.SOAP.Operations;


namespace TALMEVIO.VPSX.SOAP;

/// <summary>
/// Session helpers for ISoapClient; they translate client state and SOAP failures into the
/// session-level results callers see.
/// </summary>
public static class SoapClientSessionManagementExtensions {
	/// <summary>
	/// A null or empty SessionId counts as not connected; no request is sent to confirm the session
	/// is still live.
	/// </summary>
	public static bool IsConnected(this ISoapClient client)
		=> !String.IsNullOrEmpty(client.SessionId);

	/// <summary>
	/// Performs a VPSX SOAP login request with the specified username and password.
	/// </summary>
	/// <returns>A task representing the asynchronous operation.</returns>
	/// <seealso cref="ISoapClient" />
	/// <seealso cref="SoapClientExtensions" />
	/// <seealso cref="Logon" />
	/// <seealso cref="LogonResponse" />
	/// <exception cref="TALMEVIO.VPSX.Exceptions.LogonException">Thrown when the SOAP request fails.</exception>
	public static Task LogonAsync(this ISoapClient client, Uri uri, string username, string password, CancellationToken cancellationToken = default)
		=> LogonAsync(client, uri, new() {
				UserID = username,
				Password = password
			},
			cancellationToken);

	/// <summary>
	/// Performs a VPSX SOAP login request with the specified <c ref="Logon">Logon</c> object.
	/// </summary>
	/// <returns>A task representing the asynchronous operation.</returns>
	/// <seealso cref="Logon" />
	/// <seealso cref="LogonResponse" />
	/// <seealso cref="LogonException" />
	/// <seealso cref="SoapException" />
	/// <exception cref="LogonException">Thrown when the SOAP request fails.</exception>
	public static async Task LogonAsync(this ISoapClient client, Uri uri, Logon logon, CancellationToken cancellationToken = default) {
		// Only SoapException is wrapped; cancellation and HTTP errors from SendRequestAsync pass
		// through unchanged.
		try {
			await client.SendRequestAsync<Logon, LogonResponse>(uri, logon, cancellationToken);
		} catch (SoapException ex) {
			// The SoapException is kept as the inner exception so the fault details stay reachable
			// from the LogonException.
			throw new LogonException("Logon failed", ex);
		}
	}

	/// <summary>
	/// Performs a VPSX SOAP product logon request with the specified product ID and version.
	/// </summary>
	/// <returns>A task representing the asynchronous operation.</returns>
	/// <seealso cref="ISoapClient" />
	/// <seealso cref="SoapClientExtensions" />
	/// <seealso cref="PROD_Logon" />
	/// <seealso cref="PROD_LogonResponse" />
	/// <seealso cref="SoapException" />
	public static async Task ProductLogonAsync(this ISoapClient client, Uri uri, string productId, int version = 1, CancellationToken cancellationToken = default) {
		// Unlike LogonAsync, a SoapException here is not wrapped and reaches the caller as is.
		await client.SendRequestAsync<PROD_Logon, PROD_LogonResponse>(uri, new() { 
			ProductIDStr = productId,
			Version = version
		}, cancellationToken);
	}

	/// <summary>
	/// Performs a VPSX SOAP logoff request.
	/// </summary>
	/// <returns>A <c ref="Task">Task</c>.</returns>
	/// <seealso cref="ISoapClient"/>
	/// <seealso cref="Logoff" />
	/// <seealso cref="LogoffResponse" />
	public static async Task LogoffAsync(this ISoapClient client, Uri uri, string? sessionIdOverride = null, CancellationToken cancellationToken = default) {
		// With neither an override nor a client session there is nothing to end, so no request is
		// sent.
		if (String.IsNullOrEmpty(sessionIdOverride) && String.IsNullOrEmpty(client.SessionId)) {
			return;
		}

		// A failed logoff is swallowed, so this call never throws for a SOAP fault; other
		// exceptions still propagate.
		try {
			// SessID is null when no override is given, leaving it to the client to fill in its
			// own session id.
			await client.SendRequestAsync<Logoff, LogoffResponse>(uri, new() {
				SessID = sessionIdOverride
			}, cancellationToken);
		} catch (SoapException) { }
	}
}
