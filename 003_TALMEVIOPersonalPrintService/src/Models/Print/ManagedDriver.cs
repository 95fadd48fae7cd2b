/*
 * Describes a driver package. Id joins Name and Version with a slash, so Version 2.1 of "Laser"
 * gives "Laser/2.1", and it falls back to Name alone when there is no version.
 */
using System;

namespace TALMEVIO.PersonalPrint.Service.Models.Print
{
	public class ManagedDriver
	{
		public string Id => !string.IsNullOrEmpty(Version)
				? Name + "/" + Version
				: Name;

		public string Name { get; set; }
		public string Version { get; set; }
		public string Options { get; set; }
		public string CabFile { get; set; }
		public string InfFile { get; set; }
		public string VpsxIndex { get; set; }
		public int VpsxOptions { get; set; }
		public string LocalPath { get; set; }
		public DateTimeOffset? DownloadTime { get; set; }
		public string HashValue { get; set; }
	}
}
