/*
 * Turns every line of the file's Manufacturer section into a Manufacturer, walking from
 * FindFirstLine through GetNextLine until null. An absent section gives an empty list. Building it
 * also reads every models section those lines name.
 */
namespace TALMEVIO.Win32.INF {
    public class ManufacturerSection {
        public const string ManufacturerSectionName = "Manufacturer";

        public IReadOnlyList<Manufacturer> Manufacturers { get; }

        public ManufacturerSection(InfFile file) {
            ArgumentNullException.ThrowIfNull(file, nameof(file));

            InfLine? line = file.FindFirstLine(ManufacturerSectionName);
            List<Manufacturer> manufacturers = new List<Manufacturer>();
            while (line is not null) {
                manufacturers.Add(new Manufacturer(line));

                line = line.GetNextLine();
            }
            Manufacturers = manufacturers.AsReadOnly();
        }
    }
}
