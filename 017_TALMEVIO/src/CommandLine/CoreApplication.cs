/*
 * Base class for console programs whose options are bound to a T by Parser<T>. A subclass supplies
 * Run, and Execute parses the arguments, prints usage when a help option was set, and otherwise
 * calls Run. Parser errors and any other exception become exit code 1 through the two overridable
 * hooks, and Logging.Log.Shutdown is called before the code is returned.
 */
using System;

namespace TALMEVIO.CommandLine
{
	public abstract class CoreApplication<T> where T : new()
	{
		public UsageOptions UsageOptions { get; private set; }

		public CoreApplication(string exe_, string version_, string usage_)
		{
			UsageOptions = new UsageOptions(exe_, version_, usage_);
		}

		public CoreApplication(UsageOptions opts_)
		{
			UsageOptions = opts_;
		}

		public abstract int Run(T args_);

		/// <summary>
		/// Execute's default mode is SingleDashes, while a bare Parser defaults to
		/// SingleDashShortDoubleDashLong.
		/// </summary>
		public int Execute(string[] args_, bool caseSensitive_ = false, bool allowShortcuts_ = true, bool errorOnUnknown_ = false, OptionMode mode_ = OptionMode.SingleDashes)
		{
			var parser = new Parser<T>
			{
				CaseSensitive = caseSensitive_,
				AllowShortcuts = allowShortcuts_,
				ErrorOnUnknownArguments = errorOnUnknown_,
				Mode = mode_
			};

			// Stays 0 when only usage is printed.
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
					result = Run(args);
				}
			}
			catch (CommandLineParserException ex)
			{
				// This catch has to come before the general one, or parser errors would skip the
				// usage printout.
				OnCommandLineParserException(parser, ex);
				result = 1;
			}
			catch (Exception ex)
			{
				OnUnhandledException(ex);
				result = 1;
			}

			Logging.Log.Shutdown();

			return result;
		}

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
