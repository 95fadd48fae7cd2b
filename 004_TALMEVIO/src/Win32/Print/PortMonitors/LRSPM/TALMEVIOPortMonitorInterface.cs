/*
 * Connects AbstractPort objects to the port monitor's XCV interface. Add and configure serialize
 * the port with GetIniString and send the text as null-terminated UTF-16. Get-config decodes the
 * UTF-16 reply and rebuilds the right subclass with AbstractPort.FromIniString. The monitor-level
 * calls GetVersion, GetPorts and Cleanup check the XCV status through
 * XcvHandle.ThrowIfStatusInvalid. ApplyToPdmPrinterIfNeeded repeats a CreatePdmPort call while the
 * monitor reports FILE_NOT_FOUND.
 */
using System;
using System.Text;
using System.Linq;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace TALMEVIO.Win32.Print.PortMonitors.LRSPM
{
    public class TALMEVIOPortMonitorInterface : AbstractXcvInterface<AbstractPort>
    {
        public TALMEVIOPortMonitorInterface(string server_ = "")
            : base("TALMEVIO Port Monitor", server_)
        {
        }

        protected override void DoAddPort(AbstractPort port_, out uint status_)
        {
            var ini = port_.GetIniString();
            var xcv = this.GetMonitorXCV();

            // The full configuration is sent before AddPort, which gets only the name. If
            // ConfigPort returns a nonzero status, AddPort is skipped and status_ keeps that
            // failure.
            xcv.Invoke("ConfigPort", ini, out status_, Encoding.Unicode);
            if (status_ == 0)
                xcv.Invoke("AddPort", port_.PortName, out status_, Encoding.Unicode);
        }

        protected override void DoConfigurePort(AbstractPort port_, out uint status_)
        {
            var ini = port_.GetIniString();
            this.GetPortXCV(port_.PortName, AccessMask.ServerAccessAdminister).Invoke("ConfigPort", ini, out status_, Encoding.Unicode);
        }

        protected override AbstractPort DoGetConfigInfo(string port_, out uint status_)
        {
            byte[] output;
            var xcv = this.GetPortXCV(port_, AccessMask.GenericRead);
            // A null input selects the byte-array overload, so no input buffer is sent. Passing
            // true makes a reply with no bytes throw.
            xcv.Invoke("GetConfigInfo", null, out output, out status_, true);

            if (status_ == 0)
            {
                // The UTF-16 reply includes its terminator, which is trimmed before parsing.
                var str = Encoding.Unicode.GetString(output).TrimEnd('\0');
                return AbstractPort.FromIniString(str);
            }

            return null;
        }

        protected override void DoDeletePort(string name_, out uint status_)
        {
            var xcv = this.GetMonitorXCV();
            xcv.Invoke("DeletePort", name_, out status_, Encoding.Unicode);
        }

        public string GetVersion()
        {
            var xcv = this.GetMonitorXCV();

            uint status = 0;
            byte[] output;

            xcv.Invoke("GetVersion", null, out output, out status, true);
            XcvHandle.ThrowIfStatusInvalid(status);

            return Encoding.Unicode.GetString(output).TrimEnd('\0');
        }

        public List<string> GetPorts()
        {
            var xcv = this.GetMonitorXCV();

            uint status = 0;
            byte[] output;

            // Passing false means an empty reply gives a null output instead of an exception, and
            // that case returns an empty list before the status is checked.
            xcv.Invoke("GetPorts", null, out output, out status, false);
            if (output == null)
                return new List<string>();

            XcvHandle.ThrowIfStatusInvalid(status);
            var outputStr = Encoding.Unicode.GetString(output).TrimEnd('\0');
            // A reply of "A,B" yields ["A", "B"], and entries are not trimmed.
            if (!string.IsNullOrEmpty(outputStr))
                return outputStr.Split(',').ToList();

            return new List<string>();
        }

        public void RunCleanup()
        {
            var xcv = this.GetMonitorXCV();

            uint status = 0;
            byte[] output;

            // Only the status matters here; any output is ignored.
            xcv.Invoke("Cleanup", null, out output, out status, false);
            XcvHandle.ThrowIfStatusInvalid(status);
        }

        /// <summary>
        /// The loop runs while timesTried &lt;= maxRetries, so the defaults allow up to 41
        /// attempts, each FILE_NOT_FOUND result followed by a 250 delay. Success and
        /// ERROR_ALREADY_EXISTS return true; every other code returns false at once.
        /// </summary>
        public async Task<bool> ApplyToPdmPrinterIfNeeded(AbstractPort port,
            int retryInterval = 250,
            int maxRetries = 40,
            Action<string> logAction = null)
        {
            var portIni = port.GetIniString();

            var retry = true;
            var timesTried = 0;
            while (timesTried <= maxRetries)
            {
                retry = false;
                // The blocking XCV call runs on a pool thread, so the awaiting caller is not
                // blocked.
                var err = await Task.Run(() =>
                {
                    uint errValue;
                    this.GetMonitorXCV().Invoke("CreatePdmPort", portIni, out errValue, Encoding.Unicode);

                    // The status is reinterpreted as int and matched against WindowsErrorCode. A
                    // value the enum does not define is logged and becomes Unknown, which ends the
                    // loop with false.
                    var intValue = (int)errValue;
                    if (Enum.IsDefined(typeof(WindowsErrorCode), intValue))
                    {
                        return (WindowsErrorCode)intValue;
                    }
                    else
                    {
                        logAction?.Invoke($"CreatePdmPort XCV - pdwStatus indicated unknown error({errValue})");
                        return WindowsErrorCode.Unknown;
                    }

                }).ConfigureAwait(false);

                switch (err)
                {
                    case WindowsErrorCode.Success:
                        logAction?.Invoke("CreatePdmPort XCV - Successful");
                        return true;

                    case WindowsErrorCode.FILE_NOT_FOUND:
                        // NOTE: This likely means the printer is not 100% configured yet so retry until it succeeds or we time out
                        retry = true;
                        break;

                    case WindowsErrorCode.ERROR_ALREADY_EXISTS:
                        logAction?.Invoke("CreatePdmPort XCV - The port already exists");
                        return true;

                    default:
                        logAction?.Invoke($"CreatePdmPort XCV - pdwStatus indicated error ({err})");
                        return false;
                }

                if (retry)
                {
                    timesTried++;
                    await Task.Delay(retryInterval).ConfigureAwait(false);
                }
            }

            return false;
        }
    }
}
