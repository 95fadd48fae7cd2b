/*
 * Collects diagnostic file locations: callers set the four log paths, while the read-only defaults
 * are computed through PathHelper once per instance at construction.
 */
using System.IO;
using System.Runtime.InteropServices;
using TALMEVIO.PersonalPrint.Service.IO;

namespace TALMEVIO.PersonalPrint.Service.Diagnostics
{
    class Paths
    {
        public string SystemLogPath { get; set; }
        public string UserLogPath { get; set; }
        public string SystemCommandLogPath { get; set; }
        public string UserCommandLogPath { get; set; }
        public string CustomConfigName { get; } = PathHelper.GetConfigFileName("custom");
        public string DefaultUserLog { get; } = PathHelper.GetDefaultUserLogFilesDirPath();
        public string DefaultSystemLog { get; } = PathHelper.GetDefaultSystemLogFilesPath();
        public string LocalAppData { get; } = PathHelper.GetPersonalPrintManagerLocalAppDataPath();
        /// <summary>
        /// On Linux PathHelper supplies this path directly; elsewhere it joins the common
        /// application data folder with the file name CustomConfigName holds.
        /// </summary>
        public string CustomConfig { get; } =
            RuntimeInformation.IsOSPlatform(OSPlatform.Linux) ? PathHelper.GetLinuxCustomConfigPath()
            : Path.Join(PathHelper.GetPersonalPrintManagerCommonApplicationDataPath(),
                        PathHelper.GetConfigFileName("custom"));
                                 

        /// <summary>
        /// Starts from the same folder CustomConfig uses off Linux, but unlike those defaults
        /// callers may overwrite it.
        /// </summary>
        public string CommonAppData { get; set; } = PathHelper.GetPersonalPrintManagerCommonApplicationDataPath();

        /// <summary>
        /// These three keep the literal text until a caller assigns a path.
        /// </summary>
        public string WindowsDriverInstallPath {get;set;} = "Not supported";
        public string DrvxPath {get;set;} = "Not supported";
        public string DrvxLogPath {get;set;} = "Not supported";
    }

}
