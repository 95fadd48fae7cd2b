/*
 * Newtonsoft converter that writes IPAddress and List<IPAddress> values as their string forms and
 * parses them back. Only those two exact types are handled, and any other value or type throws
 * InvalidDataContractException in both directions.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Runtime.Serialization;

namespace TALMEVIO.Migration.WebApi.Serialization
{
    public class IpAddressConverter : JsonConverter
    {
        public override bool CanConvert(Type objectType)
        {
            // The match is exact, so other shapes such as arrays or IList<IPAddress> are not
            // claimed.
            return objectType == typeof(IPAddress) || objectType == typeof(List<IPAddress>);
        }

        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            if (value.GetType() == typeof(IPAddress))
            {
                JToken.FromObject(value.ToString()).WriteTo(writer);
            }
            else if (value.GetType() == typeof(List<IPAddress>))
            {
                var convertedValue = ((List<IPAddress>)value).Select(n => n.ToString()).ToList();
                JToken.FromObject(convertedValue).WriteTo(writer);
            }
            else
            {
                throw new InvalidDataContractException();
            }
        }

        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            if (objectType == typeof(IPAddress))
            {
                // Reached "address" tag
                var address = JToken.Load(reader);
                // A JSON null becomes a null address rather than a parse error.
                if (address.Type == JTokenType.Null)
                {
                    return null;
                }
                // Text that is not an address makes IPAddress.Parse throw FormatException.
                var ret = IPAddress.Parse(address.ToString());
                return ret;
            }

            if (objectType == typeof(List<IPAddress>))
            {
                var addresses = JToken.Load(reader);
                // Each array element is cast to string and parsed, keeping the original order.
                var ret = addresses.Select(address => IPAddress.Parse((string)address)).ToList();

                return ret;
            }

            throw new InvalidDataContractException();
        }
    }
}
