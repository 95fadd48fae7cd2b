/*
 * Exposes a single event that hands subscribers AuthenticationConfigChangedEvent arguments; the
 * interface has no way to raise or query it.
 */
using TALMEVIO.PersonalPrint.Service.Configuration;
using TALMEVIO.PersonalPrint.Service.Services.Authentication;
using System;

namespace TALMEVIO.PersonalPrint.Service.Configuration
{
    public interface IAuthenticationConfigChangeMonitor
    {
        event EventHandler<AuthenticationConfigChangedEvent> AuthenticationConfigChanged;
    }
}
