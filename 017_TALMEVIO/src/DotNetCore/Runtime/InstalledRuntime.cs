using System;

namespace TALMEVIO.DotNetCore.Runtime
{
    /// <summary>
    /// One installed shared framework, e.g. Type "Microsoft.NETCore.App" (see
    /// <see cref="DotnetCoreRuntimeType"/>) with Version 8.0.1.
    /// </summary>
    public class InstalledRuntime
    {
        public string Type { get; set; }
        public Version Version { get; set; }
    }
}
