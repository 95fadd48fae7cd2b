/*
 * Runs a command-line tool against a certificate's public PEM, which is written to a temporary
 * file. The setup delegate turns the file path into process start information, and the command is
 * logged and run with its output captured. A non-zero exit code raises an
 * InvalidOperationException carrying failureErrorPrefix and the output. The temporary file is
 * removed whether or not the command succeeds.
 */
using System.IO;
using System.Security.Cryptography.X509Certificates;
using Serilog;
using TALMEVIO.Temp;
using TALMEVIO.PersonalPrint.Service.Process;

namespace TALMEVIO.PersonalPrint.Service.Cryptography
{
    internal static class MacOsKeyChainHelper
    {
        private static async Task ExecuteSecurityPublicCertificateCommandAsync(X509Certificate2 certificate,
            Func<string, System.Diagnostics.ProcessStartInfo> setup,
            string verboseOperationDescription,
            string failureErrorPrefix,
            CancellationToken cancellationToken = default)
        {
            var tmpFilePath = await certificate.WritePublicCertificateToTemporaryFileAsync(cancellationToken);

            try
            {
                var startInfo = setup(tmpFilePath);

                Log.ForContext(typeof(MacOsKeyChainHelper))
                    .ForContext("command", startInfo.FileName)
                    .ForContext("args", startInfo.Arguments)
                    .Verbose(verboseOperationDescription);
                
                // Both streams are redirected so their text can be captured and included in the
                // failure message.
                startInfo.RedirectStandardError = true;
                startInfo.RedirectStandardOutput = true;
                        
                System.Diagnostics.Process process = new()
                {
                    StartInfo = startInfo
                };
        
                var output = await process.StartCaptureAndWaitAsync(cancellationToken);
                        
                if (process.ExitCode != 0)
                {
                    throw new InvalidOperationException($"{failureErrorPrefix}:{Environment.NewLine}{output}");
                }
            }
            finally
            {
                // An IOException while deleting is logged and swallowed, so it does not replace
                // the command's own result or exception.
                if (File.Exists(tmpFilePath))
                {                
                    try
                    {
                        File.Delete(tmpFilePath);
                    }
                    catch (IOException ioException)
                    {
                        Log.Logger.ForContext("filePath", tmpFilePath)
                            .Error(ioException, $"Failed to remove temporary file: {ioException.Message}");
                    }
                }
            }
        }

    }
}
