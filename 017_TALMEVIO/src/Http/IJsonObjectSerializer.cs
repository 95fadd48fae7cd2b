/*
 * Turns objects of any type into JSON text and back again.
 */
namespace TALMEVIO.Http
{
    public interface IJsonObjectSerializer
    {
        string SerializeJson<TObject>(TObject obj);
        TObject DeserializeJson<TObject>(string json);
    }
}
