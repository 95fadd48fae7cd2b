using TALMEVIO.PersonalPrint.Service.Configuration;

namespace TALMEVIO.PersonalPrint.Service.Services.VSPA
{
    /// <summary>
    /// Terminal name and IP address from the PPM_Client_Name and PPM_Client_IP environment
    /// variables; works on every platform.
    /// </summary>
    public class EnvironmentTerminalInfoSource : IVspaTerminalInfoSource
    {
        private const string NameVariable = "PPM_Client_Name";
        private const string IpVariable = "PPM_Client_IP";

        public VspaTerminalInfoMode Mode => VspaTerminalInfoMode.Environment;

        /// <summary>
        /// Read on every call, so there is nothing to refresh.
        /// </summary>
        public Task<string?> GetNameAsync(bool forceRefresh = false) =>
            Task.FromResult(GetVariable(NameVariable));

        public Task<string?> GetIpAddressAsync(bool forceRefresh = false) =>
            Task.FromResult(GetVariable(IpVariable));

        private static string? GetVariable(string name)
        {
            var value = Environment.GetEnvironmentVariable(name);
            return string.IsNullOrWhiteSpace(value) ? null : value.Trim();
        }
    }
}
