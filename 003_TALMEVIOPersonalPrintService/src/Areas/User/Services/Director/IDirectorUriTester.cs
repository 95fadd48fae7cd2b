/*
 * Checks a Director URI. The method returns a bare Task with no result, so a failed check can
 * surface only as a faulted task or through side effects.
 */
using System;
using System.Threading.Tasks;
using Serilog;
using TALMEVIO.Http;
using System.Net.Http;
using System.Net.Http.Json;
using System.Text.Json;
using TALMEVIO.PersonalPrint.Service.Areas.User.Authentication;
using TALMEVIO.PersonalPrint.Service.Http;
using TALMEVIO.PersonalPrint.Service.Areas.User.Services.Director.Models;
using TALMEVIO.PersonalPrint.Service.Configuration;
using Microsoft.Extensions.Options;

namespace TALMEVIO.PersonalPrint.Service.Areas.User.Services.Director;

public interface IDirectorUriTester
{
    Task TestDirectorUri(Uri uri);
}
