namespace TALMEVIO.Net.NamedPipes;

/// <summary>
/// Delegate used to notify upper connected able to respond
/// </summary>
public delegate void ConnectedCallback ();
