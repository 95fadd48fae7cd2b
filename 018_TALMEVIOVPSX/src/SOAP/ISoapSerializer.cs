/*
 * Writes an object to an XmlWriter and reads one back from an XmlReader, with reference types
 * only.
 */
using System.Xml;

namespace TALMEVIO.VPSX.SOAP;

public interface ISoapSerializer
{
    void Serialize<TObject>(TObject obj, XmlWriter writer)
        where TObject : class;

    TObject Deserialize<TObject>(XmlReader reader)
        where TObject : class;
}
