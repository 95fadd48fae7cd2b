/*
 * Holds shared framework names as string constants. AspNetCoreAll is marked Obsolete, so code that
 * uses it is flagged with a pointer to AspNetCoreApp.
 */
namespace TALMEVIO.DotNetCore.Runtime
{
    public static class DotnetCoreRuntimeType
    {
        public const string AspNetCoreApp = "Microsoft.AspNetCore.App";
        public const string NetCoreApp = "Microsoft.NETCore.App";
        [System.Obsolete("Use AspNetCoreApp for .Net Core > 2.1")]
        public const string AspNetCoreAll = "Microsoft.AspNetCore.All";
        public const string WindowsDesktopApp = "Microsoft.WindowsDesktop.App";
    }
}
