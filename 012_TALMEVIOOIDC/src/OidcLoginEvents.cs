/*
 * Optional login callbacks, each defaulting to a completed no-op so SystemBrowser can await them
 * without null checks.
 */
using System;
using System.Threading.Tasks;

namespace TALMEVIO.OIDC
{
    public class OidcLoginEvents
    {
        public Func<string, Task> RedirectReceived { get; set; } = result => Task.CompletedTask;
        public Func<Task> BrowserLaunched { get; set; } = () => Task.CompletedTask;
        public Func<Task> TimedOut { get; set; } = () => Task.CompletedTask;
    }
}
