using TALMEVIO.SNMP.BER;
using TALMEVIO.SNMP.Config;
using TALMEVIO.SNMP.Exceptions;
using TALMEVIO.SNMP.Messages;
using TALMEVIO.SNMP.SecurityModels;
using TALMEVIO.SNMP.Transport;
using System.Net;

namespace TALMEVIO.SNMP
{
	/*  A class to manage the requesting of specific data from a specific SNMP agent. 
	*/
	public class SNMP_Session : IDisposable
	{
		private SNMP_Config _config;

		private ISecurityModel _securityModel;

		private ITransport _transport;

		// Since MaybeRandom isn't thread safe, but we'll be generating IDs on user threads, we'll start with a random value instead.
		private int _requestId = new Random().Next(1000) + 1;

		public SNMP_Session(IPAddress ip_, SNMP_Config config_ = null)
		{
			// A null config falls back to a default community-based configuration, so a session
			// can always build a security model and transport.
			_config = config_ ?? new CommunityBasedConfig();
			_securityModel = _config.CreateSecurityModel();
			_transport = _config.TransportConfig.CreateTransport(ip_);
		}

		public SNMP_Session(string ip_, SNMP_Config config_ = null) : this(IPAddress.Parse(ip_), config_) { }

		/// <summary>
		/// Interlocked keeps IDs unique when several requests are issued concurrently from
		/// different threads.
		/// </summary>
		private int GetRequestId()
		{
			return System.Threading.Interlocked.Increment(ref _requestId);
		}

		public SNMP_Config GetConfig()
		{
			return _config;
		}

		public string GetCommunity()
		{
			if (_config is CommunityBasedConfig c) return c.Community;
			return null;
		}

		private void CheckTransport()
		{
			// Disposal nulls the transport, so any request after Dispose fails here before
			// reaching the security model.
			ObjectDisposedException.ThrowIf(_transport == null, _transport);
		}

		public async Task<VarBindList> Get(params OID[] oids_)
		{
			if (oids_ == null || oids_.Length == 0)
				throw new ArgumentException("Must provide a non-empty list of OIDs");

			var pdu = new Messages.GetRequest(GetRequestId(), oids_);
			return await SendPDU(pdu);
		}

		public async Task<VarBindList> GetNext(params OID[] oids_)
		{
			if (oids_ == null || oids_.Length == 0)
				throw new ArgumentException("Must provide a non-empty list of OIDs");

			var pdu = new Messages.GetNextRequest(GetRequestId(), oids_);
			return await SendPDU(pdu);
		}

		public async Task<List<VarBind>> GetTableColumn(OID columnOID_)
		{
			if (columnOID_ == null)
			{
				throw new ArgumentNullException("columnOID_", "Column OID cannot be null");
			}

			List<VarBind> data = new List<VarBind>();

			// While we are within the bounds of the table, call GetNext repeatedly to accumulate the column data.

			OID prevOID = columnOID_;
			// Each step asks for the successor of the last OID seen, so the walk ends only when an
			// OID leaves the column subtree, an EndOfMibView arrives, or the response holds no
			// varbinds.
			while (true)
			{
				var response = await SendPDU(new Messages.GetNextRequest(GetRequestId(), prevOID));
				if (response.Variables.Count == 0)
				{
					break;
				}

				VarBind varbind = response.Variables[0];
				prevOID = varbind.OID; // Advance to the next varbind.

				// Conclude table processing if we've run past the last row or if we have an EndOfMibView varbind.

				if (!columnOID_.IsDescendant(prevOID) || varbind.Value is EndOfMibView)
				{
					break;
				}

				data.Add(varbind);
			}

			return data;
		}

		public async Task<List<List<VarBind>>> GetTable(OID tableOID_, params uint[] cols_)
		{
			if (tableOID_ == null)
			{
				throw new ArgumentNullException("tableOID_", "Table OID cannot be null.");
			}

			if (cols_ == null || cols_.Length == 0)
			{
				throw new ArgumentException("No table columns specified");
			}

			// Derive the column OIDs from the table OID by combining it with the column numbers.

			var colOids = cols_.Select(col => new OID(tableOID_, 1, col)); // 1: table entry

			// Use GetTableColumn for each OID as its own task.

			var tasks = colOids.Select(oid => this.GetTableColumn(oid)).ToArray();

			await Task.WhenAll(tasks);

			// All basic table columns should have the same number of elements. If not, something has gone wrong.

			List<List<VarBind>> data = new List<List<VarBind>>();

			// Rows are assembled by position, so every column must return the same count or row i
			// would mix values from different rows.
			int numRows = tasks[0].Result.Count;

			for (int i = 1; i < tasks.Length; i++)
			{
				if (tasks[i].Result.Count != numRows)
				{
					throw new Exception("Differing numbers of rows were received for different columns");
				}
			}

			// Add the table rows to the list.

			for (int i = 0; i < numRows; i++)
			{
				List<VarBind> row = new List<VarBind>();
				foreach (var task in tasks)
				{
					row.Add(task.Result[i]);
				}

				data.Add(row);
			}

			return data;
		}

		private async Task<VarBindList> SendPDU(Sequence pdu_)
		{
			CheckTransport();

			// Anything other than a Response, including a Report, is rejected as an unexpected PDU
			// type.
			Response resp = await _securityModel.SendPDU(_transport, pdu_) as Response;
			if (resp == null)
			{
				throw new Exception("Received an unexpected PDU type");
			}

			// A non-zero error status turns into an SNMPException rather than returning partial
			// variables.
			if (resp.ErrorStatus != ErrorStatus.NoError)
			{
				throw new SNMPException(resp.ErrorStatus, $"Response PDU indicated error {resp.ErrorStatus} at index {resp.ErrorIndex}");
			}

			return resp.VarBindList;
		}

		#region IDisposable Support
		private bool disposedValue = false; // To detect redundant calls

		/// <summary>
		/// Owned transport and security model are disposed only when called from Dispose; the
		/// fields are cleared either way, which makes later requests fail in CheckTransport.
		/// </summary>
		protected virtual void Dispose(bool disposing)
		{
			if (!disposedValue)
			{
				if (disposing)
				{
					if (_transport is IDisposable d)
					{
						d.Dispose();
					}
					if (_securityModel is IDisposable sd)
					{
						sd.Dispose();
					}
				}

				_transport = null;
				_securityModel = null;
				disposedValue = true;
			}
		}

		// This code added to correctly implement the disposable pattern.
		public void Dispose()
		{
			// Do not change this code. Put cleanup code in Dispose(bool disposing) above.
			Dispose(true);
		}
		#endregion
	}
}
