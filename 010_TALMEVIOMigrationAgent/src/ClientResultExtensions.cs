/*
 * Decides whether a client result counts as a success.
 */
using TALMEVIO.Migration.WebApi.Models.Agent;

namespace TALMEVIO.Migration.Agent;

public static class ClientResultExtensions
{
	/// <summary>
	/// Only SuccessDoScan and both telemetry successes return true; any other value returns false.
	/// </summary>
	public static bool IsSuccess(this ClientResult result) => result switch
	{
		ClientResult.SuccessDoScan => true,
		ClientResult.SuccessWithAnonymousTelemetry => true,
		ClientResult.SuccessWithTelemetry => true,
		_ => false,
	};
}
