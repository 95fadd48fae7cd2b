/*
 * Registers the buffered provider as a logging provider, either built by dependency injection or
 * as a ready-made instance.
 */
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;
using System;
using System.Collections.Generic;

namespace TALMEVIO.Logging
{
    public static class BufferedLoggerILoggingBuilderExtensions
    {
        public static ILoggingBuilder AddBufferedLogger(this ILoggingBuilder builder, Action<BufferedLoggerOptions> configure)
        {
            // The container builds the provider here, so its destinations come from registered
            // IBufferedLoggingDestination services.
            builder.Services.AddSingleton<ILoggerProvider, BufferedLoggerProvider>();
            builder.Services.Configure(configure);
            return builder;
        }

        public static ILoggingBuilder AddBufferedLogger(this ILoggingBuilder builder)
        {
            builder.Services.AddSingleton<ILoggerProvider, BufferedLoggerProvider>();
            return builder;
        }

		/// <summary>
		/// Builds the options and destinations now and registers that single instance, so its
		/// processing loop starts at once and its options never reload.
		/// </summary>
		public static ILoggingBuilder AddBufferedLogger(this ILoggingBuilder builder, Action<BufferedLoggerOptions> configure, Action<ICollection<IBufferedLoggingDestination>> destinationsSetup)
		{
			var destinations = new List<IBufferedLoggingDestination>();
			destinationsSetup(destinations);
			var options = new BufferedLoggerOptions();
			configure(options);

			builder.Services.AddSingleton<ILoggerProvider>(new BufferedLoggerProvider(options, destinations));
			return builder;
		}
	}
}
