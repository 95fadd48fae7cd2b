using TALMEVIO.SNMP.Config;
using System;
using System.Net;

namespace TALMEVIO.SNMP
{
	/// <summary>
	/// Base class for all specific SNMP classes.
	/// </summary>
	public class SNMP_Device : IDisposable
	{
		/// <summary>
		/// Gets the IP address of the device.
		/// </summary>
		public System.Net.IPAddress IPAddress { get; private set; }

		protected SNMP_Session _session;

		/// <summary>
		/// Creates a new instance of the SNMP_Device class.
		/// </summary>
		/// <param name="address_">The IP address of the printer to be managed.</param>
		/// <param name="config_">(Optional) The SNMP configuration to use for the session.</param>
		/// <exception cref="ArgumentNullException">If address_ is null.</exception>
		public SNMP_Device(System.Net.IPAddress address_, SNMP_Config config_ = null)
		{
			if (address_ is null)
			{
				// Checked before the session is created so no session exists for a null address.
				throw new ArgumentNullException("address_", "The IP address cannot be null.");
			}
			this.IPAddress = address_;
			_session = new SNMP_Session(this.IPAddress, config_);
		}

		/// <summary>
		/// Creates a new instance of the SNMP_Device class.
		/// </summary>
		/// <param name="ip_">The IP address of the printer to be managed. It must be a valid address string.</param>
		/// <param name="config_">(Optional) The SNMP configuration to use for the session.</param>
		/// <exception cref="ArgumentNullException">If ip_ is null.</exception>
		public SNMP_Device(string ip_, SNMP_Config config_ = null)
			: this(System.Net.IPAddress.Parse(ip_), config_)
		{}

		#region IDisposable Support
		private bool disposedValue = false; // To detect redundant calls

		protected virtual void Dispose(bool disposing)
		{
			if (!disposedValue)
			{
				if (disposing)
				{
					// Setting the session to null makes a second Dispose call a no-op.
					if (_session != null)
					{
						_session.Dispose();
						_session = null;
					}
				}

				disposedValue = true;
			}
		}

		public void Dispose()
		{
			Dispose(true);
		}
		#endregion
	}
}
