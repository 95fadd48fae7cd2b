/*
 * A node in a slash-separated location path. The two-argument constructor takes the last segment
 * as Name, and GetLocationsInPath expands the path into one Location per prefix.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace TALMEVIO.Gateway.API.Models.PrintServer;

public class Location
{
    public Location()
    {
    }

    public Location(string loc, bool parent)
    {
        FullPath = loc ?? string.Empty;
        // Split returns at least one element, so Name is the text after the last slash, or empty
        // for an empty path.
        Name = FullPath.Split('/').LastOrDefault() ?? string.Empty;
        IsParent = parent;
    }

    public string Name { get; set; }
    public string FullPath { get; set; }
    public bool IsParent { get; set; }

    public IEnumerable<Location> GetLocationsInPath()
    {
        if (string.IsNullOrEmpty(FullPath))
            yield break;
        
        StringBuilder sb = new();
        string[] parts = FullPath.Split('/');
        // For "A/B/C" this yields A, A/B and A/B/C. Every prefix but the last is a parent, and the
        // last takes this instance's IsParent.
        for (int i = 0; i < parts.Length; i++)
        {
            if (i != 0)
                sb.Append('/');
            sb.Append(parts[i]);

            yield return new Location
            {
                Name = parts[i],
                FullPath = sb.ToString(),
                IsParent = i < parts.Length - 1 || IsParent
            };
        }
    }
}
