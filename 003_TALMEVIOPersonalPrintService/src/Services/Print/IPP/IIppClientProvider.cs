/*
 * Lends an IIPPClient to a caller-supplied async function instead of returning it, so callers
 * reach the client only inside that callback.
 */
using TALMEVIO.IPP;
using TALMEVIO.PersonalPrint.Service.Configuration.Printing;
using TALMEVIO.PersonalPrint.Service.Configuration.Printing.Conditions;
using TALMEVIO.PersonalPrint.Service.Models.Print;
using TALMEVIO.PersonalPrint.Service.Models.Print.DSR;
using TALMEVIO.PersonalPrint.Service.Models.VPSX;
using TALMEVIO.PersonalPrint.Service.Security;
using TALMEVIO.PersonalPrint.Service.Services.Gateway;
using TALMEVIO.PersonalPrint.Service.Services.Print.Cups;
using TALMEVIO.PersonalPrint.Service.Services.Print.Windows;
using TALMEVIO.PersonalPrint.Service.Services.VPSX;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;
using System;
using System.Threading.Tasks;

namespace TALMEVIO.PersonalPrint.Service.Services.Print.IPP
{
    public interface IIPPClientProvider
    {
        /// <summary>
        /// Form with no result value; cancellationToken defaults to none.
        /// </summary>
        Task UseIppClientAsync(Func<IIPPClient, Task> func, CancellationToken cancellationToken = default);
        /// <summary>
        /// Generic form whose task result type matches the Task&lt;TResult&gt; that func returns.
        /// </summary>
        Task<TResult> UseIppClientAsync<TResult>(Func<IIPPClient, Task<TResult>> func, CancellationToken cancellationToken = default);
    }
}
