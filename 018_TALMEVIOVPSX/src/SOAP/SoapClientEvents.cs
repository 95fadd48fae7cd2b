/*
 * Hook points raised by SoapClient. Each virtual Process method forwards to the matching delegate
 * property, whose default returns an already completed task. Callers can either assign the
 * delegates or override the methods in a subclass.
 */
using System;
using System.Threading.Tasks;

namespace TALMEVIO.VPSX.SOAP
{
    public class SoapClientEvents
    {
        public virtual Task ProcessSoapRequestAsync(SoapRequestContext context)
        {
            return OnSoapRequest((context));
        }
        
        public virtual Task ProcessSoapResponseAsync(SoapResponseContext context)
        {
            return OnSoapResponse((context));
        }
        
        public virtual Task ProcessSoapFaultAsync(SoapFaultContext context)
        {
            return OnSoapFault((context));
        }
        
        public Func<SoapRequestContext, Task> OnSoapRequest { get; set; } = (context) => Task.FromResult<object>(null);
        public Func<SoapResponseContext, Task> OnSoapResponse { get; set; } = (context) => Task.FromResult<object>(null);
        public Func<SoapFaultContext, Task> OnSoapFault { get; set; } = (context) => Task.FromResult<object>(null);
    }
}
