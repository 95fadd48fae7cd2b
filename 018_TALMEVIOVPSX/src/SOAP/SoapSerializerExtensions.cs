/*
 * Helpers that turn a request object into a SOAP HTTP POST. Serialize writes with no XML
 * declaration, in UTF-8 without a byte-order mark. Disposing the writer at the end flushes its
 * output into the stream.
 */
using System;
using System.IO;
using System.Net.Http;
using System.Text;
using System.Xml;

namespace TALMEVIO.VPSX.SOAP
{
    public static class SoapSerializerExtensions
    {
        public static void Serialize<TObject>(this ISoapSerializer serializer, TObject obj, Stream stream)
            where TObject : class
        {
            using var xmlWriter = XmlWriter.Create(stream, new XmlWriterSettings
            {
                OmitXmlDeclaration = true,
                Encoding = new UTF8Encoding(false)
            });
            serializer.Serialize(obj, xmlWriter);
        }

        public static HttpRequestMessage CreateHttpRequestMessage<TRequest>(this ISoapSerializer serializer, Uri uri,
            TRequest request) where TRequest : class
        {
            var httpRequest = new HttpRequestMessage(HttpMethod.Post, uri)
            {
                Content = new SoapContent<TRequest>(request, serializer),
            };
            httpRequest.Headers.TransferEncodingChunked = false;
            // The SOAPACTION header is added only for requests that implement ISoapActionRequest,
            // using the value they return.
            if (request is ISoapActionRequest actionRequest)
            {
                httpRequest.Headers.Add("SOAPACTION", actionRequest.GetSoapAction());
            }
            return httpRequest;
        }
    }
}
