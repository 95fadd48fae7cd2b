/*
 * Builds a temp-directory path from a random file name and a GUID, without creating the file.
 */
using System.IO;
using System;

namespace TALMEVIO.Temp
{
    public class TempFile
    {
        public static string GetTempFileName()
        {
            var tempDir = Path.GetTempPath();
            var leafName = Path.GetRandomFileName() + "-" + Guid.NewGuid().ToString();
            return Path.Combine(tempDir, leafName);
        }
    }
}
