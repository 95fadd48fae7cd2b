/*
 * Wraps each outgoing PDU in a community-based message carrying the configured version and
 * community string, sends it over the given transport, and returns the PDU from the reply; the
 * constructor rejects any version other than v1 or v2c.
 */
using TALMEVIO.SNMP.BER;
using TALMEVIO.SNMP.Config;
using TALMEVIO.SNMP.Messages;
using TALMEVIO.SNMP.Transport;

namespace TALMEVIO.SNMP.SecurityModels
{
	public class CommunityModel : ISecurityModel
	{
		private CommunityBasedConfig _config;

		public CommunityModel(CommunityBasedConfig cfg_)
		{
			_config = cfg_;
			if (_config.Version != Version.V1 && _config.Version != Version.V2c)
			{
				throw new ArgumentException("Only SNMP v1 and v2c support community based authentication.");
			}
		}

		public async Task<Sequence> SendPDU(ITransport transport_, Sequence pdu_)
		{
			var req = new CommunityBasedMessage(_config.Version, _config.Community, pdu_);
			// Starts empty and is filled in by SendRequest from the reply, so its PDU is only
			// meaningful after the await completes.
			var rsp = new CommunityBasedMessage();

			await transport_.SendRequest(req, rsp, _config.CancellationToken);

			return rsp.PDU;
		}
	}
}
