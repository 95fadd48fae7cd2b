namespace TALMEVIO.Migration.WebApi.Models.ServiceTasks
{
    /// <summary>
    /// A request to run a specific service task with options being provided by an external source, rather than
    /// using the options that may be saved for this service task or pre-configured by the user.
    /// </summary>
    /// <typeparam name="TOptions">The type of options class to serialize and sent to the server.</typeparam>
    public class ServiceTaskRequest<TOptions>
    {
        /// <summary>
        /// Gets or sets the name of the service task to run.
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// Gets or sets the configuration options to send to the server to use when executing the service task. These options will be used in place
        /// of the options that are already saved, either by the user through the UI, or by a scheduled task.  These options will not be saved.
        /// </summary>
        public TOptions Options { get; set; }
    }
}
