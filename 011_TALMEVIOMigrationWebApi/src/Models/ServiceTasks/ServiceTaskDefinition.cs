using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace TALMEVIO.Migration.WebApi.Models.ServiceTasks
{
    /// <summary>
    /// Describes a service task that can be executed.  This is provided as metadata for the client to determine what service tasks are available, so the
    /// they may be presented in the UI, and properly categorized on the dashboard.
    /// </summary>
    public class ServiceTaskDefinition
    {
        /// <summary>
        /// The unique name of the service task definition.
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// The category the service task definition falls under.  Categories allow the UI to generically provide information related
        /// to a service task, with respect to what the service tasks is performing, without having to know what the specific service task is.
        /// </summary>
        [JsonConverter(typeof(StringEnumConverter))]
        public ServiceTaskCategory Category { get; set; }

        /// <summary>
        /// The description of what this service task does.
        /// </summary>
        public string Description { get; set; }

        /// <summary>
        /// The fully qualified name of the class to deserialize when the options to this service task are requested, in order to
        /// send valid options to this service task, serialize the options object, along with the name of this service task, into
        /// a <see cref="ServiceTaskRequest{TOptions}"/> and send it back to the service.
        /// </summary>
        public string OptionsName { get; set; }
    }
}
