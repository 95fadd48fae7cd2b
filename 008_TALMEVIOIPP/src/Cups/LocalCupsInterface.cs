using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using TALMEVIO.Cups.Flags;
using TALMEVIO.Cups.Models;
using TALMEVIO.IPP;
using TALMEVIO.IPP.Standard;

namespace TALMEVIO.Cups
{
   /// <summary>
   /// Works on the machine's CUPS scheduler: queues through the CUPS command-line tools (lpadmin,
   /// lpstat, lpoptions), jobs over IPP at the scheduler's printer URI.
   /// </summary>
   public class LocalCupsInterface : ICupsInterface
   {
      private static readonly string[] JobAttributeNames =
      {
         "job-id", "job-name", "job-originating-user-name", "job-state", "job-k-octets", "time-at-creation"
      };

      public async Task AddOrModifyDestinationAsync(string name, string deviceUri, string? model, IDictionary<string, string>? options,
         string? info, string? location, string? ppdFile, bool enabled, bool shared)
      {
         var args = new List<string> { "-p", name, "-v", deviceUri };
         if (model != null) args.AddRange(new[] { "-m", model });
         if (ppdFile != null) args.AddRange(new[] { "-P", ppdFile });
         if (info != null) args.AddRange(new[] { "-D", info });
         if (location != null) args.AddRange(new[] { "-L", location });
         foreach (var option in options ?? new Dictionary<string, string>())
         {
            args.AddRange(new[] { "-o", option.Key + "=" + option.Value });
         }
         args.AddRange(new[] { "-o", "printer-is-shared=" + (shared ? "true" : "false") });
         if (enabled) args.Add("-E");
         await LpadminAsync(args.ToArray());
      }

      public async Task DeleteDestinationAsync(string name, string? instance = null)
      {
         if (instance == null)
         {
            await LpadminAsync("-x", name);
            return;
         }
         // An instance is only a set of saved options, so removing it leaves the queue.
         await RunAsync("lpoptions", "-x", name + "/" + instance);
      }

      public IEnumerable<CupsDestination> GetDestinations()
      {
         return GetDestinationsAsync().GetAwaiter().GetResult();
      }

      public async Task<IEnumerable<CupsDestination>> GetDestinationsAsync()
      {
         var names = await RunAsync("lpstat", "-e");
         var defaultLine = await RunAsync("lpstat", "-d");
         // "system default destination: NAME[/INSTANCE]", or "no system default destination".
         var separator = defaultLine.IndexOf(": ", StringComparison.Ordinal);
         var defaultName = separator < 0 ? null : defaultLine.Substring(separator + 2).Trim();

         var list = new List<CupsDestination>();
         foreach (var fullName in names.Split('\n', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries))
         {
            var slash = fullName.IndexOf('/');
            list.Add(new CupsDestination
            {
               Name = slash < 0 ? fullName : fullName.Substring(0, slash),
               Instance = slash < 0 ? null : fullName.Substring(slash + 1),
               IsDefault = fullName == defaultName,
               Options = await GetOptionsAsync(fullName)
            });
         }
         return list;
      }

      public IEnumerable<CupsJob> GetJobs(string destination)
      {
         return GetJobsAsync(destination).GetAwaiter().GetResult();
      }

      public async Task SetDefaultDestinationAsync(string name, string? instance = null)
      {
         // lpoptions sets the caller's own default (root's is the system-wide one).
         await RunAsync("lpoptions", "-d", instance == null ? name : name + "/" + instance);
      }

      private static async Task<IEnumerable<CupsJob>> GetJobsAsync(string destination)
      {
         var printerUri = new Uri("ipp://localhost:631/printers/" + Uri.EscapeDataString(destination));
         using var client = new IPPClient();
         var jobs = new List<CupsJob>();
         foreach (var which in new[] { GetJobsRequest.NOT_COMPLETED_JOBS, GetJobsRequest.COMPLETED_JOBS })
         {
            var request = new GetJobsRequest(printerUri) { WhichJobs = which, RequestedAttributes = JobAttributeNames };
            var response = await client.GetJobs(request);
            response.ThrowIfFailed();
            jobs.AddRange(response.Jobs.Select(j => new CupsJob
            {
               Id = j.JobId,
               DestinationName = destination,
               Title = j.JobName,
               User = j.JobOriginatingUserName,
               Size = j.JobKOctets * 1024L,
               IppJobState = (IppJobState)j.JobState,
               CreationTime = DateTimeOffset.FromUnixTimeSeconds(j.TimeAtCreation)
            }));
         }
         return jobs;
      }

      /// <summary>
      /// A destination's options as lpoptions lists them; empty for a destination that does not exist.
      /// </summary>
      internal static async Task<Dictionary<string, string>> GetOptionsAsync(string destination)
      {
         return ParseOptions(await RunAsync("lpoptions", "-p", destination));
      }

      /// <summary>
      /// Splits lpoptions' "name=value name='quoted value' ..." listing; a backslash escapes the next character.
      /// </summary>
      private static Dictionary<string, string> ParseOptions(string text)
      {
         var options = new Dictionary<string, string>();
         var i = 0;
         while (i < text.Length)
         {
            while (i < text.Length && char.IsWhiteSpace(text[i])) i++;
            var token = new StringBuilder();
            char quote = '\0';
            for (; i < text.Length && (quote != '\0' || !char.IsWhiteSpace(text[i])); i++)
            {
               var c = text[i];
               if (c == '\\' && i + 1 < text.Length) token.Append(text[++i]);
               else if (quote != '\0' && c == quote) quote = '\0';
               else if (quote == '\0' && (c == '\'' || c == '"')) quote = c;
               else token.Append(c);
            }
            var pair = token.ToString();
            var equals = pair.IndexOf('=');
            if (equals > 0) options[pair.Substring(0, equals)] = pair.Substring(equals + 1);
         }
         return options;
      }

      private static async Task LpadminAsync(params string[] args)
      {
         var (exitCode, output, error) = await ExecuteAsync("lpadmin", args);
         if (exitCode != 0)
         {
            throw new LpadminException((error + output).Trim());
         }
      }

      private static async Task<string> RunAsync(string tool, params string[] args)
      {
         var (exitCode, output, error) = await ExecuteAsync(tool, args);
         if (exitCode != 0)
         {
            throw new InvalidOperationException(tool + ": " + (error + output).Trim());
         }
         return output;
      }

      private static async Task<(int, string, string)> ExecuteAsync(string tool, string[] args)
      {
         var startInfo = new ProcessStartInfo(tool)
         {
            RedirectStandardOutput = true,
            RedirectStandardError = true,
            UseShellExecute = false
         };
         // The tools' messages are parsed, so they must not be translated.
         startInfo.Environment["LANG"] = "C";
         startInfo.Environment["LC_ALL"] = "C";
         foreach (var arg in args) startInfo.ArgumentList.Add(arg);

         using var process = Process.Start(startInfo)!;
         var output = process.StandardOutput.ReadToEndAsync();
         var error = process.StandardError.ReadToEndAsync();
         await process.WaitForExitAsync();
         return (process.ExitCode, await output, await error);
      }
   }
}
