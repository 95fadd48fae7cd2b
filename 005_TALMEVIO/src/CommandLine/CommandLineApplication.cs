using Microsoft.Extensions.CommandLineUtils;
using System;

namespace TALMEVIO.CommandLine
{
    /// <summary>
    /// Command line application with context to simplify the parsing.
    /// </summary>
    /// <typeparam name="TContext">The type of the context that is common throughout.</typeparam>
    /// <seealso cref="Microsoft.Extensions.CommandLineUtils.CommandLineApplication" />
    public class CommandLineApplication<TContext> : CommandLineApplication
        where TContext : CommandLineContext
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="CommandLineApplication{TContext}"/> class.
        /// </summary>
        /// <param name="context">The context.</param>
        /// <param name="throwOnUnexpectedArg">Whether an exception is the thrown if the argument does not confirm with the configuration.</param>
        public CommandLineApplication(TContext context, bool throwOnUnexpectedArg = true) : base(throwOnUnexpectedArg)
        {
            this.Context = context;
        }

        /// <summary>
        /// Gets the context.
        /// </summary>
        public TContext Context { get; }

        /// <summary>
        /// Defines a sub command with name <paramref name="name" />.
        /// This method automatically sets the <see cref="CommandLineApplication.Parent" />
        /// and adds the command to <see cref="CommandLineApplication.Commands" />.
        /// </summary>
        /// <param name="name">The name.</param>
        /// <param name="configuration">The configuration.</param>
        /// <param name="throwOnUnexpectedArg">Whether an exception is the thrown if the argument does not confirm with the configuration.</param>
        /// <returns>CommandLineApplication.</returns>
        public CommandLineApplication<TContext> Command(string name, Action<CommandLineApplication<TContext>, TContext> configuration, bool throwOnUnexpectedArg = true)
        {
            // The sub-command shares the parent's context instance, so options stored on the
            // context are visible across all commands.
            var subCommand = new CommandLineApplication<TContext>(this.Context, throwOnUnexpectedArg)
            {
                Name = name,
                Parent = this
            };

            // Registered before configuration runs, so the callback sees the sub-command already
            // attached to its parent.
            this.Commands.Add(subCommand);
            // Runs immediately; whatever the callback defines exists before the sub-command is
            // returned.
            configuration(subCommand, this.Context);
            return subCommand;
        }
    }
}
