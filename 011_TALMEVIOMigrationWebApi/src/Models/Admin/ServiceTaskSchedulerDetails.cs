/*
 * Reports the service task scheduler's activity and the status of its TaskStatus.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using System.Threading.Tasks;

namespace TALMEVIO.Migration.WebApi.Models.Admin
{
    public class ServiceTaskSchedulerDetails
    {
        public bool IsActive { get; set; }

        /// <summary>
        /// Serialized as the enum member name, for example "Running", instead of a number.
        /// </summary>
        [JsonConverter(typeof(StringEnumConverter))]
        public TaskStatus Status { get; set; }
    }
}
