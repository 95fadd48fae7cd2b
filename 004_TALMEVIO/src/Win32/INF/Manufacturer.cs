/*
 * Turns one line of an INF file's Manufacturer section into a manufacturer with its models
 * sections. Field 0 is the name. When GetFieldCount returns more than 0, field 1 becomes the base
 * models section name. Fields 2 through the count are OS decorations. Example: a count of 3 gives
 * OSVersions from fields 2 and 3 and three ModelsSections: the base one, then base.field2 and
 * base.field3.
 */
namespace TALMEVIO.Win32.INF {
    public class Manufacturer {
        public string Name { get; }

        /// <summary>
        /// Installation section name based on Target OS specified in the .inf, e.g. Gra8
        /// </summary>
        public IReadOnlyList<string> OSVersions { get; }

        public IReadOnlyList<ModelsSection> ModelsSections { get; }

        public Manufacturer(InfLine line) {
            ArgumentNullException.ThrowIfNull(line, nameof(line));

            Name = line.GetStringField(0);

            string install = Name;
            uint fieldCount = line.GetFieldCount();
            if (fieldCount > 0) {
                install = line.GetStringField(1);
            }

            List<string> osVersions = new List<string>();
            for (uint i = 2; i <= fieldCount; ++i) {
                osVersions.Add(line.GetStringField(i));
            }
            OSVersions = osVersions.AsReadOnly();

            List<ModelsSection> modelsSections = new List<ModelsSection> { new ModelsSection(line.File, install) };
            foreach (string osVer in osVersions) {
                modelsSections.Add(new ModelsSection(line.File, install, osVer));
            }
            ModelsSections = modelsSections.AsReadOnly();
        }
    }
}
