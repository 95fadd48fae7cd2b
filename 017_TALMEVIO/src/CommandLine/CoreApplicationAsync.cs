/*
 * Mirrors CoreApplication but awaits the subclass's asynchronous Run. Execute parses arguments
 * into a new T with Parser<T>, prints usage if a help option was set, and otherwise awaits Run.
 * Parser exceptions and any other exception are turned into exit code 1 by overridable hooks, and
 * logging is shut down only after the awaited work has finished or failed.
 */
using System;
using System.Threading.Tasks;

namespace TALMEVIO.CommandLine
{
    public abstract class CoreApplicationAsync<T> where T : new()
    {
        public UsageOptions UsageOptions { get; private set; }

        public CoreApplicationAsync(string exe_, string version_, string usage_)
        {
            UsageOptions = new UsageOptions(exe_, version_, usage_);
        }

        public CoreApplicationAsync(UsageOptions opts_)
        {
            UsageOptions = opts_;
        }

        public abstract Task<int> Run(T args_);

        public async Task<int> Execute(string[] args_, bool caseSensitive_ = false, bool allowShortcuts_ = true, bool errorOnUnknown_ = false, OptionMode mode_ = OptionMode.SingleDashes)
        {
            var parser = new Parser<T>
            {
                CaseSensitive = caseSensitive_,
                AllowShortcuts = allowShortcuts_,
                ErrorOnUnknownArguments = errorOnUnknown_,
                Mode = mode_
            };

            int result = 0;

            try
            {
                bool helpRequested = false;
                var args = parser.Parse(args_, out helpRequested);
                if (helpRequested == true)
                {
                    parser.PrintUsage(UsageOptions);
                }
                else
                {
                    // Awaiting inside the try means exceptions carried by the returned task reach
                    // the catch blocks below, as well as ones thrown synchronously.
                    result = await Run(args);
                }
            }
            catch (CommandLineParserException ex)
            {
                OnCommandLineParserException(parser, ex);
                result = 1;
            }
            catch (Exception ex)
            {
                OnUnhandledException(ex);
                result = 1;
            }

            // Runs only after Run's task has completed or its exception was handled, never while
            // that work is still pending.
            Logging.Log.Shutdown();

            return result;
        }

        /// <summary>
        /// Override to change how parse errors are reported. The default logs the message and
        /// prints usage, and Execute still returns 1 afterwards.
        /// </summary>
        protected virtual void OnCommandLineParserException(Parser<T> parser, CommandLineParserException ex)
        {
            Logging.Log.Error("ERROR : " + ex.Message);
            parser.PrintUsage(UsageOptions);
        }

        protected virtual void OnUnhandledException(Exception ex)
        {
			Logging.Log.Error("ERROR : " + ex.Message);
        }
    }
}
