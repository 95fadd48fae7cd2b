/*
 * Reads all lines of one models section into DeviceDescriptions, each tagged with the target OS
 * version. The section looked up is Name alone, or Name.TargetOSVersion when a version is given,
 * and ToString returns that same name. A missing section gives an empty list.
 */
namespace TALMEVIO.Win32.INF {
    public class ModelsSection {
        public string Name { get; } = string.Empty;
        public string TargetOSVersion { get; } = string.Empty;
        public IReadOnlyList<DeviceDescription> DeviceDescriptions { get; }

        public ModelsSection(InfFile file, string sectionName, string? osVer = null) {
            Name = sectionName;
            TargetOSVersion = osVer ?? string.Empty;

            string section = GetSection();
            InfLine? line = file.FindFirstLine(section);
            var deviceDescs = new List<DeviceDescription>();
            while (line is not null) {
                deviceDescs.Add(new DeviceDescription(line, TargetOSVersion));

                line = line.GetNextLine();
            }
            DeviceDescriptions = deviceDescs.AsReadOnly();
        }

        private string GetSection() {
            return !string.IsNullOrEmpty(TargetOSVersion) ? Name + "." + TargetOSVersion : Name;
        }

        public override string ToString() {
            return GetSection();
        }
    }
}
