/*
 * Shared store for USM engine values: engine id, boots and time, plus context engine id and name.
 * Every property read or write takes the same lock, so each single value is read whole. Reading
 * several properties in a row can still mix values from different updates. Byte arrays are handed
 * out and stored by reference, not copied.
 */
namespace TALMEVIO.SNMP.Messages.V3
{
#nullable disable
  public class USMDiscoveryData
  {
    private object _syncLock = new object();
    private byte[] _engineID;
    private int _engineBoots;
    private int _engineTime;
    private byte[] _contextEngineID;
    private byte[] _contextName;

    public byte[] EngineID
    {
      get
      {
        lock (this._syncLock)
          return this._engineID;
      }
      set
      {
        lock (this._syncLock)
          this._engineID = value;
      }
    }

    public int EngineBoots
    {
      get
      {
        lock (this._syncLock)
          return this._engineBoots;
      }
      set
      {
        lock (this._syncLock)
          this._engineBoots = value;
      }
    }

    public int EngineTime
    {
      get
      {
        lock (this._syncLock)
          return this._engineTime;
      }
      set
      {
        lock (this._syncLock)
          this._engineTime = value;
      }
    }

    public byte[] ContextEngineID
    {
      get
      {
        lock (this._syncLock)
          return this._contextEngineID;
      }
      set
      {
        lock (this._syncLock)
          this._contextEngineID = value;
      }
    }

    public byte[] ContextName
    {
      get
      {
        lock (this._syncLock)
          return this._contextName;
      }
      set
      {
        lock (this._syncLock)
          this._contextName = value;
      }
    }
  }
}
