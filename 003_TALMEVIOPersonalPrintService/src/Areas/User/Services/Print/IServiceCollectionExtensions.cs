/*
 * Registers the printing and policy services, binds the Printing and Policy configuration
 * sections, and chooses the job cache implementation by host environment.
 */
using TALMEVIO.PersonalPrint.Service.Configuration;
using TALMEVIO.PersonalPrint.Service.Configuration.Printing;
using TALMEVIO.PersonalPrint.Service.Services.Print.Submitters;

namespace TALMEVIO.PersonalPrint.Service.Areas.User.Services.Print;

public static class IServiceCollectionExtensions
{
	public static IServiceCollection AddPrintServices(this IServiceCollection services, IConfiguration config, IHostEnvironment env)
	{
		services
			.Configure<PrintingConfiguration>(config.GetSection("Printing"))
			.AddPrintSubmitters(config)
			.AddTransient<IPrintSubmitter, DirectSecureReleaseSubmitter>()
			.AddTransient<IPrintService, PrintService>()
			.AddTransient<IJobAttributesSource, JobAttributesSource>()
			.AddTransient<IPrintJobOwnerProvider, PrintJobOwnerProvider>()
			.AddTransient<IPolicyService, PolicyService>()
			.AddSingleton<IUserJobRepository, UserJobRepository>()
			.AddTransient<Sys.Services.PrintJobs.IJobMetadataProvider, Sys.Services.PrintJobs.JobMetadataProvider>()
			.AddTransient<Sys.Services.Policy.IPolicyCache, UserPolicyCache>()
			.AddTransient<IPolicyEngine, PolicyEngine>()
			.Configure<PolicyConfigModel>(config.GetSection("Policy"));

		//Add the job store service
		if (env.IsDevelopment())
		{
			// Both branches register the cache as a singleton, so the development sample job is
			// created once per process and shared by every consumer; the repository it receives is
			// also a singleton.
			services.AddSingleton<IJobCache, DevelopmentJobCache>();
		}
		else
		{
			services.AddSingleton<IJobCache, JobCache>();
		}

		// The same collection is returned so that registrations can be chained.
		return services;
	}
}
