using TALMEVIO.PersonalPrint.Service.IO;
using TALMEVIO.PersonalPrint.Service.Areas.Sys.Services.PrintJobs;
using System.IO;

namespace TALMEVIO.PersonalPrint.Service.Areas.User.Services.Print
{
    /// <summary>
    /// Manages print jobs for the local user and stores them in the user's local app data directory.
    /// </summary>
    public class UserJobRepository : JobRepository, IUserJobRepository
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="UserJobRepository"/> class.
        /// </summary>
        /// <param name="logger">The <see cref="ILogger{UserJobRepository}"/> to use for logging.</param>
        /// <param name="timeProvider">The <see cref="TimeProvider"/> to use for managing time.</param>
        public UserJobRepository(ILogger<UserJobRepository> logger, TimeProvider timeProvider) : base(
                Path.Combine(PathHelper.GetPersonalPrintManagerLocalAppDataPath(), "spool"),
                logger,
                timeProvider)
        {
            // The spool root is the "spool" folder under the user's local app data, so this
            // creates the jobs folder beneath it before any job is stored.
            CreateBaseDirectory("jobs");
        }
    }
}
