using System;

namespace TALMEVIO;

/// <summary>
/// A required configuration value is missing or invalid.
/// </summary>
public class ConfigurationException : Exception
{
    public ConfigurationException(string message)
        : base(message)
    {
    }
}
