/*
 * Collects every item of a scrollable query by sending the same request page after page and
 * converting each returned struct with translate.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using TALMEVIO.VPSX.Exceptions;
using TALMEVIO.VPSX.SOAP.Operations;

namespace TALMEVIO.VPSX.SOAP
{
    public static class SoapClientGenericExtensions
    {
        public static async Task<List<TItem>> GetAllItemsAsync
            <TRequest, TResponse, TItem, TStruct>
            (this ISoapClient soapClient, Uri uri, TRequest request, Func<TStruct,TItem> translate, CancellationToken cancellationToken = default)
            where TRequest : class, IScrollableArrayRequest
            where TResponse : class, IArrayResponse<TStruct>
        {
            var result = new List<TItem>();
            bool retrieveMore;
            do
            {
                cancellationToken.ThrowIfCancellationRequested();
                try {
                    // Scroll is the number of items already collected. For example, with ArrayMax
                    // 500 and 1200 matching items, the requests use Scroll 0, 500 and 1000 and
                    // receive 500, 500 and 200 items.
                    request.Scroll = result.Count;
                    var response = await soapClient.SendRequestAsync<TRequest,TResponse>(uri, request, cancellationToken);
                    var array = response.GetItems();
                    if (array == null)
                    {
                        // A null item array ends paging and returns what has been gathered so far.
                        break;
                    }
                    // A page shorter than ArrayMax ends the loop. With SoapClient, an ArrayMax of
                    // 0 is replaced by the page size on the first send, so this comparison uses
                    // the filled-in value.
                    retrieveMore = array.Length == request.ArrayMax;
                    result.AddRange(array.Select(translate));
                } catch (SoapFaultException soapFaultException) {
                    // Every fault is rethrown as InvalidSessionException naming the request type.
                    // The message says "Invalid session" when the fault string starts with that
                    // text in any case; otherwise it carries the original exception's message.
                    var msg = soapFaultException.FaultString?.StartsWith("Invalid session", StringComparison.OrdinalIgnoreCase) ?? false
                        ? "Invalid session"
                        : soapFaultException.Message;
                    throw new InvalidSessionException("Failed to perform a " + typeof(TRequest).Name + " query: " + msg, soapFaultException);
                }
            } while (retrieveMore);

            return result;
        }
    }
}
