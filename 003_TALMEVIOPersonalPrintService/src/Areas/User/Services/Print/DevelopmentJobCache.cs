/*
 * Extends the job cache by inserting one fixed sample job into the inherited job map right after
 * the base constructor runs, so a cache built this way already holds a job that needs a policy
 * prompt and carries a single rule with an overridable Economode action.
 */
using TALMEVIO.PersonalPrint.Service.Models.Print;
using System.Text.Json.Serialization;

namespace TALMEVIO.PersonalPrint.Service.Areas.User.Services.Print;

/// <summary>
/// Development version of <see cref="JobCache"/> that seeds a test job when the environment is Development.
/// </summary>
internal class DevelopmentJobCache : JobCache
{
	public DevelopmentJobCache(IUserJobRepository repository, ILogger<JobCache> logger) : base(repository, logger)
	{
		// The entry is keyed by this ID's string form, so any lookup for the sample job must build
		// the same three-part ID.
		ManagedJobId testId = new ManagedJobId("TEST", "TEST", "TEST");
		Jobs[testId.ToString()] = new JobContext()
		{
			Job = new ManagedJob()
			{
				Id = testId,
				Document = "Microsoft Word - Just a Test Job.docx",
				NeedsPolicyPrompt = true,
				PolicyAppliedRules = new()
				{
					Rules =
					[
						new()
						{
							Name = "Test Rule",
							Description = "Just a test rule.",
							Conditions =
							[
								new()
								{
									Condition = "jobName",
									ConditionOption = "is",
									ConditionValue = "Test"
								}
							],
							Actions = new()
							{
								Economode = new()
								{
									Value = true,
									UserCanOverride = true
								}
							}
						}
					],
					Actions = new()
					{
						Economode = new()
						{
							Value = true,
							SourceRule = "Test Rule",
							SourceRuleDescription = "Just a test rule.",
							UserCanOverride = true
						}
					}
				}
			}
		};
	}
}
