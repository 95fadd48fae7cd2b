/*
 * Contract for a transport that exposes a maximum message size and asynchronously sends a request
 * message, taking a response message and a cancellation token.
 */
using TALMEVIO.SNMP.BER;
using TALMEVIO.SNMP.Messages;
using System;
using System.Threading;
using System.Threading.Tasks;

namespace TALMEVIO.SNMP.Transport {
    public interface ITransport  {
        Int32 MaxMessageSize { get; }
        Task SendRequest(ISNMPMessage req_, ISNMPMessage rsp_, CancellationToken ct_);
    }
}
