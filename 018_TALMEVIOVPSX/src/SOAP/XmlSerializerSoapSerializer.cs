/*
 * Serializes and deserializes objects with XmlSerializer, declaring the type's XmlRoot namespace
 * as the unprefixed default namespace on output.
 */
using System.Reflection;
using System.Xml.Serialization;


namespace TALMEVIO.VPSX.SOAP;

public class XmlSerializerSoapSerializer : ISoapSerializer {
	public void Serialize<TObject>(TObject obj, System.Xml.XmlWriter writer) where TObject : class {
		string ns = GetRootNamespace<TObject>();
		XmlSerializerNamespaces namespaces = new();
		namespaces.Add("", ns);
		new XmlSerializer(typeof(TObject)).Serialize(writer, obj, namespaces);
	}

	/// <summary>
	/// Returns null when the deserialized object is not a TObject, because the cast uses as.
	/// </summary>
	public TObject? Deserialize<TObject>(System.Xml.XmlReader reader) where TObject : class {
		return new XmlSerializer(typeof(TObject)).Deserialize(reader) as TObject;
	}

	private static string GetRootNamespace<TObject>() where TObject : class {
		if (typeof(TObject).GetCustomAttribute(typeof(XmlRootAttribute)) is XmlRootAttribute attr) {
			return attr.Namespace;
		}
		return String.Empty;
	}
}
