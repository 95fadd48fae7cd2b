/*
 * Sends a SOAP request over HttpClient and reads the reply as a stream. Reading stops at the first
 * element whose local name equals the response type's name, or at the end of a SOAP Fault. The two
 * request-building overloads create an HttpRequestMessage through the serializer and pass it to
 * the message-based overload, which does the reading. Open elements are kept on a stack of
 * XmlElementInfo nodes, so a Fault's faultcode and faultstring children are available once its end
 * tag is read. A body with neither a matching element nor a Fault raises a SoapException.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using System.Xml;

namespace TALMEVIO.VPSX.SOAP
{
    public static class HttpClientExtensions
    {
        /// <summary>
        /// Uses a new XmlSerializerSoapSerializer both to build the request and to read the
        /// response.
        /// </summary>
        public static Task<SoapResponseWrapper<TResponse>> SendSoapMessageAsync<TRequest,TResponse>(this HttpClient httpClient,
            Uri uri, TRequest request, CancellationToken cancellationToken = default)
            where TRequest : class
            where TResponse : class
        {
            return httpClient.SendSoapMessageAsync<TRequest,TResponse>(uri, request, new XmlSerializerSoapSerializer(),
                cancellationToken);
        }

        /// <summary>
        /// Builds a POST message through the serializer's CreateHttpRequestMessage extension, then
        /// passes it on for the send and the parse.
        /// </summary>
        public static async Task<SoapResponseWrapper<TResponse>> SendSoapMessageAsync<TRequest,TResponse>(this HttpClient httpClient,
            Uri uri, TRequest request, ISoapSerializer serializer, CancellationToken cancellationToken = default)
            where TRequest : class
            where TResponse : class
        {
            var httpRequest = serializer.CreateHttpRequestMessage(uri, request);

            return await httpClient.SendSoapMessageAsync<TResponse>(httpRequest, serializer, cancellationToken);
        }

        public static async Task<SoapResponseWrapper<TResponse>> SendSoapMessageAsync<TResponse>(this HttpClient httpClient,
            HttpRequestMessage httpRequest, ISoapSerializer serializer, CancellationToken cancellationToken = default)
            where TResponse : class
        {
            using var httpResponse = await httpClient.SendAsync(httpRequest, cancellationToken);

            // A non-success status throws HttpRequestException here, before the body is read, so
            // only replies with a success status reach the fault check below.
            httpResponse.EnsureSuccessStatusCode();

            using var responseStream = await httpResponse.Content.ReadAsStreamAsync(cancellationToken);

            // The element sought is named after the response type. For example, with TResponse
            // LogoffResponse the code looks for a LogoffResponse element.
            var responseName = typeof(TResponse).Name;
            var elementStack = new Stack<XmlElementInfo>();
            // Async must be on for the ReadAsync calls below. Comments and whitespace-only nodes
            // are skipped, so Text nodes carry only content.
            using var reader = XmlReader.Create(responseStream, new XmlReaderSettings
            {
                Async = true,
                IgnoreComments = true,
                IgnoreWhitespace = true
            });
            var xmlNameTable = reader.NameTable
                ?? throw new NoNullAllowedException("XmlReader does not provide a XML namespace table");
            var xmlns = new XmlNamespaceManager(xmlNameTable);
            xmlns.AddNamespace("SOAP-ENV", "http://schemas.xmlsoap.org/soap/envelope/");
            xmlns.AddNamespace("m", "http://www.talmevio.com");
            xmlns.AddNamespace("talmevio", "http://www.talmevio.com");
            xmlns.AddNamespace("mfp", "http://mfpsecure.talmevio.com");
            xmlns.AddNamespace("xsi", "http://www.w3.org/2001/XMLSchema-instance");
            xmlns.AddNamespace("xsd", "http://www.w3.org/2001/XMLSchema");

            while (await reader.ReadAsync())
            {
                XmlElementInfo? current;
                switch (reader.NodeType)
                {
                    case XmlNodeType.Element:
                        // Each new element is attached as a child of the element on top of the
                        // stack, which builds the tree that the Fault branch inspects.
                        current = new XmlElementInfo(reader.NamespaceURI, reader.LocalName);
                        if (elementStack.Count > 0)
                        {
                            elementStack.Peek().Children.Add(current);
                        }
                        elementStack.Push(current);
                        // A match needs both the local name and one of two fixed namespace URIs.
                        // The reader is handed to the serializer while positioned on the matching
                        // start tag, and reading stops there.
                        if (current.IsMatch("http://www.talmevio.com", responseName) || current.IsMatch("http://mfpsecure.talmevio.com", responseName))
                        {
                            return new SoapResponseWrapper<TResponse>
                            {
                                Response = serializer.Deserialize<TResponse>(reader)
                            };
                        }
                        break;
                    case XmlNodeType.Text:
                        if (elementStack.Count > 0)
                        {
                            // The text is stored on the innermost open element, so a faultstring's
                            // text lands on the faultstring node and not on Fault. A later text
                            // node in the same element replaces the earlier one.
                            elementStack.Peek().Text = reader.Value;
                        }
                        break;
                    case XmlNodeType.EndElement:
                        if (elementStack.Count > 0)
                        {
                            current = elementStack.Pop();
                            // A Fault is recognised only in the SOAP 1.1 envelope namespace, and
                            // only when its end tag is read, by which time all its children have
                            // been collected.
                            if (current.IsMatch("http://schemas.xmlsoap.org/soap/envelope/", "Fault"))
                            {
                                // Children are matched by local name alone, whatever their
                                // namespace. A missing faultcode becomes "Unknown" and a missing
                                // faultstring becomes an empty string.
                                var faultCode = current.Children?.FirstOrDefault(x => x.IsMatch("faultcode"))?.Text
                                                ?? "Unknown";
                                var faultString = current.Children?.FirstOrDefault(x => x.IsMatch("faultstring"))?.Text
                                                  ?? string.Empty;

                                return new SoapResponseWrapper<TResponse>
                                {
                                    FaultCode = faultCode,
                                    FaultString = faultString
                                };
                            }
                        }
                        break;
                }
            }

            // Reached when the stream ends without a matching response element or a Fault.
            throw new SoapException("Did not find expected response or a SOAP fault");
        }

        /// <summary>
        /// A small node of the partial tree built while reading: namespace, local name, last text
        /// and children.
        /// </summary>
        private sealed class XmlElementInfo
        {
            public List<XmlElementInfo> Children { get; } = new();

            public XmlElementInfo(string ns, string name)
            {
                Namespace = ns;
                Name = name;
            }
            
            public string Namespace { get; }
            public string Name { get; }
            public string? Text { get; set; }

            public bool IsMatch(string ns, string name)
            {
                // String.Equals here is ordinal and case-sensitive.
                return ns.Equals(Namespace) && name.Equals(Name);
            }

            public bool IsMatch(string name)
            {
                return name.Equals(Name);
            }
        }
    }
}
