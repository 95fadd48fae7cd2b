/*
 * Service task options holding a single StagePrintersCompareToVpsxAction value named Action.
 */
using System;

namespace TALMEVIO.Migration.WebApi.Models.ServiceTasks.Options
{
    public class StagePrintersCompareToVpsxOptions : IServiceTaskOptions
    {
        public StagePrintersCompareToVpsxAction Action { get; set; }
    }
}
