/*
 * Data holder that adds model, manufacturer, version, platform, language and upload details to the
 * VPSXObject base as plain settable properties.
 */
using System;
using TALMEVIO.VPSX.SOAP;

namespace TALMEVIO.VPSX
{
    public class Driver : VPSXObject
    {
        public string Model { get; set; }
        public string Manufacturer { get; set; }
        public string Options { get; set; }
        public string Version { get; set; }
        public string Platform { get; set; }
        public string InstallVersions { get; set; }
        public uint DriverOptions { get; set; }
        public string Language { get; set; }
        public string UserID { get; set; }
        public string Host { get; set; }
        /// <summary>
        /// UploadTime is a non-nullable DateTime, so an unassigned value is DateTime.MinValue
        /// rather than null.
        /// </summary>
        public DateTime UploadTime { get; set; }
        public int Size { get; set; }
        public string Key { get; set; }
    }
}
