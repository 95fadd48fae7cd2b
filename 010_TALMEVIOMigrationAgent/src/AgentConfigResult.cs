/*
 * Holds the outcome of a config update and any scan configuration it returned.
 */
using TALMEVIO.Migration.WebApi.Models.Configuration;

namespace TALMEVIO.Migration.Agent;

public class AgentConfigResult
{
	public UpdateConfigResult UpdateResult { get; set; }

	public AgentScanConfiguration? AgentScanConfig { get; set; }
}
