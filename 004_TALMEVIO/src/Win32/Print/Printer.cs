using System;
using System.Text;
using System.Collections.Generic;
using System.Security.AccessControl;
using System.Linq;
using System.Runtime.InteropServices;
using System.Runtime.Versioning;
using TALMEVIO.Logging;
using TALMEVIO.Win32.SafeHandles;

namespace TALMEVIO.Win32.Print
{
	/// <summary>
	/// Opens a connection to the specified printer and allows settings to be changed on the printer.
	/// </summary>
	[SupportedOSPlatform("windows")]
	public class Printer : IDisposable
	{
		#region Fields

		private SafePrinterHandle _handle;
		private bool disposedValue;

		#endregion Fields

		#region Properties

		public string Name { get; private set; }

		#endregion Properties

		#region Constructors (3)

		/// <summary>
		/// Creates a new instance of the <see cref="Printer" /> class.
		/// </summary>
		/// <param name="name_">The name of the printer to connect to.</param>
		/// <param name="access_">The desired access to the printer object.</param>
		/// <exception cref="System.PlatformNotSupportedException">This class requires the Windows Operating System</exception>
		/// <exception cref="Win32PrintException">Could not open printer '{0}'</exception>
		public Printer(string name_, AccessMask access_ = AccessMask.PrinterAccessUse)
		{
			if (!RuntimeInformation.IsOSPlatform(OSPlatform.Windows))
				throw new PlatformNotSupportedException();

			Name = name_;

			var defaults = new PrintDefaults { DesiredAccess = access_ };

			// PrintDefaults requests the access mask. Operations the mask does not grant, such as
			// Delete or Pause under use-only access, fail later.
			if (!UnsafeNativeMethods.OpenPrinter(Name, out _handle, ref defaults))
				throw new Win32PrintException("Could not open printer '" + Name + "'");

			Log.Trace("Opened handle to printer: " + Name);
		}

		/// <summary>
		/// Creates a new instance of the <see cref="Printer" /> class.  Used internally to create a printer from AddPrinter
		/// </summary>
		/// <param name="name_">The name of the printer to connect to.</param>
		/// <param name="handle_">The handle to the printer as returned from AddPrinter API call.</param>
		/// <exception cref="System.PlatformNotSupportedException">This class requires the Windows Operating System</exception>
		private Printer(string name_, SafePrinterHandle handle_)
		{
			if (!RuntimeInformation.IsOSPlatform(OSPlatform.Windows))
				throw new PlatformNotSupportedException();

			Name    = name_;
			_handle = handle_;
		}

		#endregion Constructors

		#region Methods

		#region Various Printer Methods

		/// <summary>
		/// Adds or installs a printer
		/// </summary>
		/// <param name="info_">Print info needed to create the printer. You may use <see cref="AddPrinterInfoBuilder"/> to construct this parameter.</param>
		/// <returns>Printer object reference for the printer that was added</returns>
		/// <exception cref="System.PlatformNotSupportedException">This method requires the Windows Operating System</exception>
		/// <exception cref="System.ArgumentNullException">'info_' parameter cannot be null</exception>
		/// <exception cref="System.ArgumentException">Must provide a valid printer name</exception>
		/// <exception cref="System.ArgumentException">Must provide a valid port name</exception>
		/// <exception cref="System.ArgumentException">Must provide a valid driver name</exception>
		/// <exception cref="Win32PrintException">Could not add printer: {}</exception>
		public static Printer AddPrinter(PrinterInfo info_)
		{
			if (!RuntimeInformation.IsOSPlatform(OSPlatform.Windows))
				throw new PlatformNotSupportedException();

			if (info_ == null)
				throw new System.ArgumentNullException(nameof(info_), $"Printer info cannot be null.");

			if (string.IsNullOrEmpty(info_.Name))
				throw new System.ArgumentException("Must provide a valid printer name");

			if (string.IsNullOrEmpty(info_.PortName))
				throw new System.ArgumentException("Must provide a valid port name");

			if (string.IsNullOrEmpty(info_.DriverName))
				throw new System.ArgumentException("Must provide a valid driver name");

			var _info = new PrinterInfo2
			{
				pPrinterName     = info_.Name,
				pPortName        = info_.PortName,
				pDriverName      = info_.DriverName,
				Attributes       = info_.Attributes,
				pPrintProcessor  = info_.PrintProcessor,
				DefaultPriority  = info_.DefaultPriority,
				Priority         = info_.Priority,
				pComment         = info_.Comment,
				pDatatype        = info_.DataType,
				pSepFile         = info_.SeparatorFile,
				pShareName       = info_.ShareName,
				pLocation        = info_.Location,
				StartTime        = info_.StartTime,
				pParameters      = info_.Parameters,
				UntilTime        = info_.UntilTime
			};

			try
			{
				// A security descriptor is optional. A null or empty array leaves
				// pSecurityDescriptor at zero, so the spooler applies its own default.
				if (info_.SecurityDescriptor != null && info_.SecurityDescriptor.Length > 0)
				{
					_info.pSecurityDescriptor = Marshal.AllocHGlobal(info_.SecurityDescriptor.Length);
					Marshal.Copy(info_.SecurityDescriptor, 0, _info.pSecurityDescriptor, info_.SecurityDescriptor.Length);
				}

				// Level 2 must match the PrinterInfo2 struct passed by reference.
				var _handle = UnsafeNativeMethods.AddPrinter(info_.Server, 2, ref _info);

				if (_handle.IsInvalid)
					throw new Win32PrintException("Could not add printer: " + info_.Name);

				// Ownership of the handle passes to the new Printer, which closes it on Dispose.
				return new Printer(info_.Name, _handle);
			}
			finally
			{
				// The descriptor copy is needed only during the AddPrinter call, so it is freed
				// whether the call succeeded or threw.
				if (_info.pSecurityDescriptor != IntPtr.Zero)
				{
					Marshal.FreeHGlobal(_info.pSecurityDescriptor);
					_info.pSecurityDescriptor = IntPtr.Zero;
				}
			}
		}

		/// <summary>
		/// Updates the printer with a new port name.
		/// </summary>
		/// <param name="info">The printer info that should be updated.</param>
		/// <exception cref="System.PlatformNotSupportedException">This method requires the Windows Operating System</exception>
		/// <exception cref="System.ArgumentNullException">info</exception>
		/// <exception cref="System.ArgumentException"></exception>
		/// <exception cref="System.ArgumentException"></exception>
		/// <exception cref="Win32PrintException">Could not update printer: {}</exception>
		public void UpdatePrinterPort(PrinterInfo info)
		{
			if (!RuntimeInformation.IsOSPlatform(OSPlatform.Windows))
				throw new PlatformNotSupportedException();

			System.ArgumentNullException.ThrowIfNull(info, nameof(info));

			if (string.IsNullOrEmpty(info.Name))
				throw new System.ArgumentException("Printer name is required.");

			if (string.IsNullOrEmpty(info.PortName))
				throw new System.ArgumentException("Printer port name is required.");

			// Level 5 changes only the name, port and attributes, leaving the other settings
			// alone.
			var printerInfo5 = new PrinterInfo5
			{
				pPrinterName = info.Name,
				pPortName    = info.PortName,
				Attributes   = info.Attributes
			};

			IntPtr pPrinterInfo5 = IntPtr.Zero;
			try
			{
				pPrinterInfo5 = Marshal.AllocHGlobal(Marshal.SizeOf(printerInfo5));
				Marshal.StructureToPtr(printerInfo5, pPrinterInfo5, false);

				// Level 5 must match the PrinterInfo5 layout written into the buffer.
				if (!UnsafeNativeMethods.SetPrinter(_handle, 5, pPrinterInfo5, PrinterCommand.None))
					throw new Win32PrintException("Could not update printer: " + info.Name);
			}
			finally
			{
				if (pPrinterInfo5 != IntPtr.Zero)
					Marshal.FreeHGlobal(pPrinterInfo5);
			}
		}

		/// <summary>
		/// Deletes the printer.
		/// </summary>
		/// <exception cref="System.PlatformNotSupportedException">This method requires the Windows Operating System</exception>
		/// <exception cref="Win32PrintException">Could not delete printer: {}</exception>
		public void Delete()
		{
			if (!RuntimeInformation.IsOSPlatform(OSPlatform.Windows))
				throw new PlatformNotSupportedException();

			if (!UnsafeNativeMethods.DeletePrinter(_handle))
				throw new Win32PrintException("Could not delete printer: " + Name);
		}

		/// <summary>
		/// Deletes the printer connection.
		/// </summary>
		/// <param name="printerName">Name of the printer to remove</param>
		/// <returns>True if successful</returns>
		/// <exception cref="System.PlatformNotSupportedException">This method requires the Windows Operating System</exception>
		public static bool DeletePrinterConnection(string printerName)
		{
			if (!RuntimeInformation.IsOSPlatform(OSPlatform.Windows))
				throw new PlatformNotSupportedException();

			return (UnsafeNativeMethods.DeletePrinterConnection(printerName));
		}

		/// <summary>
		/// Gets the default printer.
		/// </summary>
		/// <returns>Name of the default printer</returns>
		/// <exception cref="System.PlatformNotSupportedException">This method requires the Windows Operating System</exception>
		public static string GetDefaultPrinter()
		{
			if (!RuntimeInformation.IsOSPlatform(OSPlatform.Windows))
				throw new PlatformNotSupportedException();

			// 256 chars is the capacity handed to the call. If the name does not fit, the call
			// fails and null is returned.
			var s = new StringBuilder(256);
			int size = s.Capacity;

			string printer = null;

			// size is in chars and is updated by the call.
			if (UnsafeNativeMethods.GetDefaultPrinter(s, ref size))
				printer = s.ToString().Trim();

			// Null means no default printer could be read.
			return (printer);
		}

		/// <summary>
		/// Pauses the printer.
		/// </summary>
		/// <exception cref="System.PlatformNotSupportedException">This method requires the Windows Operating System</exception>
		/// <exception cref="Win32PrintException">Could not pause printer: {}</exception>
		public void Pause()
		{
			if (!RuntimeInformation.IsOSPlatform(OSPlatform.Windows))
				throw new PlatformNotSupportedException();

			// Level 0 with a null buffer means only the command is applied and no settings change.
			if (!UnsafeNativeMethods.SetPrinter(_handle, 0, IntPtr.Zero, PrinterCommand.Pause))
				throw new Win32PrintException("Could not pause printer: " + Name);
		}

		/// <summary>
		/// Resumes printing to the printer.
		/// </summary>
		/// <exception cref="System.PlatformNotSupportedException">This method requires the Windows Operating System</exception>
		/// <exception cref="Win32PrintException">Could not resume printer: {}</exception>
		public void Resume()
		{
			if (!RuntimeInformation.IsOSPlatform(OSPlatform.Windows))
				throw new PlatformNotSupportedException();

			if (!UnsafeNativeMethods.SetPrinter(_handle, 0, IntPtr.Zero, PrinterCommand.Resume))
				throw new Win32PrintException("Could not resume printer: " + Name);
		}

		/// <summary>
		/// Purges all jobs from the printer.
		/// </summary>
		/// <exception cref="System.PlatformNotSupportedException">This method requires the Windows Operating System</exception>
		/// <exception cref="Win32PrintException">Could not purge printer: {}</exception>
		public void Purge()
		{
			if (!RuntimeInformation.IsOSPlatform(OSPlatform.Windows))
				throw new PlatformNotSupportedException();

			if (!UnsafeNativeMethods.SetPrinter(_handle, 0, IntPtr.Zero, PrinterCommand.Purge))
				throw new Win32PrintException("Could not purge printer: " + Name);
		}

		/// <summary>
		/// Get the default printer settings for this printer
		/// </summary>
		/// <returns>The default printer settings for this printer</returns>
		/// <exception cref="Win32PrintException"></exception>
		/// <exception cref="System.PlatformNotSupportedException">This method requires the Windows Operating System</exception>
		public DeviceMode GetDefaultProperties()
		{
			if (!RuntimeInformation.IsOSPlatform(OSPlatform.Windows))
				throw new PlatformNotSupportedException();

			// Level 2 with includeDevMode requests the default DEVMODE held in the printer info.
			var info = GetDetailedPrinterInfo(true);

			// Fall back to fetching the current properties if the device mode is not included in the info object for some reason
			return info.DeviceMode ?? GetCurrentProperties();
		}

		/// <summary>
		/// Gets the current properties from the printer driver.
		/// </summary>
		/// <returns>The current printer properties</returns>
		/// <exception cref="System.PlatformNotSupportedException">This method requires the Windows Operating System</exception>
		/// <exception cref="Win32PrintException">Could not determine required DEVMODE size for default settings</exception>
		/// <exception cref="System.Exception">Error retrieving default DEVMODE</exception>
		public DeviceMode GetCurrentProperties()
		{
			if (!RuntimeInformation.IsOSPlatform(OSPlatform.Windows))
				throw new PlatformNotSupportedException();

			IntPtr buffer = IntPtr.Zero;

			try
			{
				// The first call, with a null output buffer, returns the DEVMODE size in bytes.
				// Zero or a negative value means the driver could not report it.
				var devModeSize = UnsafeNativeMethods.DocumentProperties(IntPtr.Zero, _handle, Name, IntPtr.Zero, IntPtr.Zero, DevModeFlags.OutBuffer);
				if (devModeSize <= 0)
					throw new Win32PrintException("Could not determine required DEVMODE size for default settings");

				buffer = Marshal.AllocHGlobal(devModeSize);

				// Success is exactly 1. DeviceMode must copy what it needs, because the buffer is
				// freed on return.
				if (UnsafeNativeMethods.DocumentProperties(IntPtr.Zero, _handle, Name, buffer, IntPtr.Zero, DevModeFlags.OutBuffer) != 1)
					throw new System.Exception("Error retrieving default DEVMODE");

				return new DeviceMode(buffer);
			}
			finally
			{
				if (buffer != IntPtr.Zero)
					Marshal.FreeHGlobal(buffer);
			}
		}

		/// <summary>
		/// Displays a dialog box to modify printer settings.
		/// User changes are cached on printer handle for printing.
		/// To modify printer settings, use SetDefaultPrinter API.
		/// </summary>
		/// <param name="windowHandle_">Window handle that owns the dialog box</param>
		/// <returns>True if OK was pressed, False if Cancel was pressed</returns>
		/// <exception cref="System.PlatformNotSupportedException">This method requires the Windows Opperating System</exception>
		public bool DisplaySettingsDialog(nint windowHandle_)
		{
			if (!RuntimeInformation.IsOSPlatform(OSPlatform.Windows))
				throw new PlatformNotSupportedException();

			return DisplaySettingsDialog(windowHandle_, false);
		}

		/// <summary>
		/// Displays a dialog box to modify printer settings.
		/// User changes are cached on printer handle for printing.
		/// To modify printer settings, use SetDefaultPrinter API.
		/// </summary>
		/// <param name="windowHandle_">Window handle that owns the dialog box</param>
		/// <returns>True if OK was pressed, False if Cancel was pressed</returns>
		/// <exception cref="System.PlatformNotSupportedException">This method requires the Windows Operating System</exception>
		public bool DisplaySettingsDialogForUser(nint windowHandle_)
		{
			if (!RuntimeInformation.IsOSPlatform(OSPlatform.Windows))
				throw new PlatformNotSupportedException();

			return DisplaySettingsDialog(windowHandle_, true);
		}

		/// <summary>
		/// Displays a dialog box to modify printer settings.
		/// User changes are cached on printer handle for printing.
		/// </summary>
		/// <param name="windowHandle_">Window handle that owns the dialog box</param>
		/// <param name="forUser_">A value indicating whether the changes should be applied to just the current user or the entire system</param>
		/// <returns>True if OK was pressed, False if Cancel was pressed</returns>
		/// <exception cref="Win32PrintException"></exception>
		/// <exception cref="System.PlatformNotSupportedException">This method requires the Windows Operating System</exception>
		private bool DisplaySettingsDialog(IntPtr windowHandle_, bool forUser_)
		{
			if (!RuntimeInformation.IsOSPlatform(OSPlatform.Windows))
				throw new PlatformNotSupportedException();

			IntPtr origBuffer     = IntPtr.Zero;
			IntPtr setBuffer      = IntPtr.Zero;
			IntPtr defaultBuffer  = IntPtr.Zero;
			IntPtr devModeBuffer  = IntPtr.Zero;
			IntPtr lockedMemory   = IntPtr.Zero;
			bool result;

			var pi8 = new PrinterInfo8();
			var pi9 = new PrinterInfo9();
			IntPtr pDefaultDevMode;

			try
			{
				// Retrieve existing DEVMODE
				if (forUser_)
				{
					// origBuffer must stay allocated until SetPrinter runs, because pi8/pi9 are
					// taken from it. It is freed only in finally.
					pi9 = GetPrinterInfo<PrinterInfo9>(ref origBuffer, 9);
					pDefaultDevMode = pi9.pDevMode;
				}
				else
				{
					pi8 = GetPrinterInfo<PrinterInfo8>(ref origBuffer, 8);
					pDefaultDevMode = pi8.pDevMode;
				}

				// If a DEVMODE is not provided, fetch the default one
				if (pDefaultDevMode == IntPtr.Zero)
				{
					var bufferSize = UnsafeNativeMethods.DocumentProperties(IntPtr.Zero, _handle, Name, IntPtr.Zero, IntPtr.Zero, DevModeFlags.None);
					if (bufferSize <= 0)
						throw new Win32PrintException("Could not determine required DEVMODE size for default settings");

					defaultBuffer = Marshal.AllocHGlobal(bufferSize);

					if (UnsafeNativeMethods.DocumentProperties(IntPtr.Zero, _handle, Name, defaultBuffer, IntPtr.Zero, DevModeFlags.OutBuffer) != 1)
						throw new System.Exception("Error retrieving default DEVMODE");

					// AllocHGlobal memory is fixed, so this lock yields the same address. Any
					// failure is still treated as fatal.
					lockedMemory = UnsafeNativeMethods.GlobalLock(defaultBuffer);
					if (lockedMemory == IntPtr.Zero)
						throw new Win32PrintException("Failed to acquire global memory lock.");

					pDefaultDevMode = lockedMemory;
				}

				// Retrieve required DEVMODE buffer size
				var devModeSize = UnsafeNativeMethods.DocumentProperties(windowHandle_, _handle, Name, IntPtr.Zero, pDefaultDevMode, DevModeFlags.None);
				if (devModeSize <= 0)
					throw new Win32PrintException("Could not determine required DEVMODE size for new settings");

				devModeBuffer = Marshal.AllocHGlobal(devModeSize);

				// InPrompt shows the dialog, InBuffer seeds it from pDefaultDevMode, and OutBuffer
				// writes the result into devModeBuffer.
				var flags = DevModeFlags.OutBuffer | DevModeFlags.InPrompt | DevModeFlags.InBuffer;

				// Display dialog
				if (UnsafeNativeMethods.DocumentProperties(windowHandle_, _handle, Name, devModeBuffer, pDefaultDevMode, flags) != 1)
					return (false);

				var printerInfoLevel = forUser_ ? 9u : 8u;

				// Set user settings for the printer
				if (forUser_)
				{
					pi9.pDevMode = devModeBuffer;
					setBuffer = Marshal.AllocHGlobal(Marshal.SizeOf(pi9));
					Marshal.StructureToPtr(pi9, setBuffer, false);
				}
				else
				{
					pi8.pDevMode = devModeBuffer;
					setBuffer = Marshal.AllocHGlobal(Marshal.SizeOf(pi8));
					Marshal.StructureToPtr(pi8, setBuffer, false);
				}

				// setBuffer holds a pointer to devModeBuffer, so devModeBuffer has to stay alive
				// until this call returns.
				if (!UnsafeNativeMethods.SetPrinter(_handle, printerInfoLevel, setBuffer, PrinterCommand.None))
					throw new Win32PrintException("Error updating printer with selected settings");

				result = true;
			}
			finally
			{
				// Unlocking happens before defaultBuffer is freed, because lockedMemory points
				// into it.
				if (lockedMemory != IntPtr.Zero)
					UnsafeNativeMethods.GlobalUnlock(lockedMemory);
				if (setBuffer != IntPtr.Zero)
					Marshal.FreeHGlobal(setBuffer);
				if (origBuffer != IntPtr.Zero)
					Marshal.FreeHGlobal(origBuffer);
				if (defaultBuffer != IntPtr.Zero)
					Marshal.FreeHGlobal(defaultBuffer);
				if (devModeBuffer != IntPtr.Zero)
					Marshal.FreeHGlobal(devModeBuffer);
			}

			return (result);
		}

		#endregion Various Printer Methods

		#region Printer Information Methods

		/// <summary>
		/// Retrieves the printer info as specified in <typeparamref name="T"/> .
		/// </summary>
		/// <typeparam name="T">Info level struct as specified in https://msdn.microsoft.com/en-us/library/dd162861(v=vs.85).aspx</typeparam>
		/// <param name="buffer_">The buffer that will contain the pointer to the info.</param>
		/// <param name="level_">The info level as specified in <see cref="PrinterInfoLevel"/>.</param>
		/// <returns>Info level struct as specified by <typeparamref name="T"/>.</returns>
		/// <exception cref="System.PlatformNotSupportedException">This method requires the Windows Operating System</exception>
		/// <exception cref="Win32PrintException"></exception>
		private T GetPrinterInfo<T>(ref IntPtr buffer_, uint level_) where T : struct
		{
			if (!RuntimeInformation.IsOSPlatform(OSPlatform.Windows))
				throw new PlatformNotSupportedException();

			// The sizing call is expected to fail with ERROR_INSUFFICIENT_BUFFER. Any other error
			// aborts before any allocation.
			if (!UnsafeNativeMethods.GetPrinter(_handle, level_, IntPtr.Zero, 0, out uint bufferSize))
			{
				if (Marshal.GetLastWin32Error() != UnsafeNativeMethods.ERROR_INSUFFICIENT_BUFFER)
					throw new Win32PrintException("Could not determine buffer size needed for printer info");
			}

			if (bufferSize == 0)
				throw new Win32PrintException("Buffer size 0 returned for printer info");

			// Ownership of the buffer passes to the caller, who must free it. The returned
			// struct's pointers, such as pDevMode, point into this buffer.
			buffer_ = Marshal.AllocHGlobal((int)bufferSize);

			if (!UnsafeNativeMethods.GetPrinter(_handle, level_, buffer_, bufferSize, out bufferSize))
				throw new Win32PrintException("Could not retrieve printer info");

			return (T)Marshal.PtrToStructure(buffer_, typeof(T));
		}

		/// <summary>
		/// Gets the printer info using the given builder instance.
		/// </summary>
		/// <param name="builder_">The IPrinterInfoBuilder instance to use.</param>
		/// <returns>PrinterInfo class created by builder instance.</returns>
		/// <exception cref="System.PlatformNotSupportedException">This method requires the Windows Operating System</exception>
		/// <exception cref="System.ArgumentNullException">The IPrinterInfoBuilder cannot be null.</exception>
		/// <exception cref="Win32PrintException"></exception>
		private PrinterInfo GetPrinterInfo(IPrinterInfoBuilder builder_)
		{
			if (!RuntimeInformation.IsOSPlatform(OSPlatform.Windows))
				throw new PlatformNotSupportedException();

			if (builder_ == null)
				throw new System.ArgumentNullException(nameof(builder_), "The IPrinterInfoBuilder cannot be null.");

			IntPtr buffer = IntPtr.Zero;
			try
			{
				var infoLevel = builder_.GetPrinterInfoLevel();

				if (!UnsafeNativeMethods.GetPrinter(_handle, infoLevel, IntPtr.Zero, 0, out uint bufferSize))
				{
					if (Marshal.GetLastWin32Error() != UnsafeNativeMethods.ERROR_INSUFFICIENT_BUFFER)
						throw new Win32PrintException("Could not determine buffer size needed for printer info");
				}

				if (bufferSize == 0)
					throw new Win32PrintException("Buffer size 0 returned for printer info");

				buffer = Marshal.AllocHGlobal((int)bufferSize);

				if (!UnsafeNativeMethods.GetPrinter(_handle, infoLevel, buffer, bufferSize, out bufferSize))
					throw new Win32PrintException("Could not retrieve printer info");

				return builder_.Create(buffer);
			} finally {
				if (buffer != IntPtr.Zero)
					Marshal.FreeHGlobal(buffer);
			}
		}

		/// <summary>
		/// Verifies the printer info level, creates the necessary builder, and constructs the PrinterInfo object.
		/// </summary>
		/// <param name="level_">Requested printer info level.</param>
		/// <param name="includeDevMode_">A value indicating whether to include the DevMode object in the printer info when possible.</param>
		/// <returns>PrinterInfo from the specified builder.</returns>
		/// <exception cref="System.PlatformNotSupportedException">This method requires the Windows Operating System</exception>
		/// <exception cref="System.InvalidOperationException">Only printer info levels 2, 4, and 5 are supported</exception>
		public PrinterInfo GetPrinterInfo(uint level_, bool includeDevMode_ = false)
		{
			if (!RuntimeInformation.IsOSPlatform(OSPlatform.Windows))
				throw new PlatformNotSupportedException();

			switch (level_)
			{
				case 2:
					return GetPrinterInfo(new PrinterInfo2Builder(includeDevMode_));

				case 3:
					return GetPrinterInfo(new PrinterInfo3Builder());

				case 4:
					return GetPrinterInfo(new PrinterInfo4Builder());

				case 5:
					return GetPrinterInfo(new PrinterInfo5Builder());

				default:
					// Level 3 is handled above, even though this message does not list it.
					throw new System.InvalidOperationException("Only printer info levels 2, 4, and 5 are supported");
			}
		}

		/// <summary>
		/// Get detailed information about the printer and it's settings.
		/// </summary>
		/// <param name="includeDevMode_"></param>
		/// <returns>Printer information</returns>
		/// <exception cref="System.PlatformNotSupportedException">This method requires the Windows Operating System</exception>
		public PrinterInfo GetDetailedPrinterInfo(bool includeDevMode_ = false)
		{
			if (!RuntimeInformation.IsOSPlatform(OSPlatform.Windows))
				throw new PlatformNotSupportedException();

			return GetPrinterInfo(new PrinterInfo2Builder(includeDevMode_));
		}

		/// <summary>
		/// Get basic printer information (attributes, default priority and priority, driver, port, name and server).
		/// </summary>
		/// <returns>Basic printer information</returns>
		/// <exception cref="System.PlatformNotSupportedException">This method requires the Windows Operating System</exception>
		public PrinterInfo GetBasicPrinterInfo()
		{
			if (!RuntimeInformation.IsOSPlatform(OSPlatform.Windows))
				throw new PlatformNotSupportedException();

			return GetPrinterInfo(new PrinterInfo4Builder());
		}

		/// <summary>
		/// Gets the printer and port name info only.
		/// </summary>
		/// <returns>Printer and port name only info.</returns>
		/// <exception cref="System.PlatformNotSupportedException">This method requires the Windows Operating System</exception>
		public PrinterInfo GetPrinterInfoWithPort()
		{
			if (!RuntimeInformation.IsOSPlatform(OSPlatform.Windows))
				throw new PlatformNotSupportedException();

			return GetPrinterInfo(new PrinterInfo5Builder());
		}

		/// <summary>
		/// Retrieves print job info as specified in <typeparamref name="T"/>.
		/// </summary>
		/// <typeparam name="T">Info level struct as specified in https://msdn.microsoft.com/en-us/library/dd162865(v=vs.85).aspx#job_info_structures</typeparam>
		/// <param name="level_">Job info level to retrieve. This determines the type of <typeparamref name="T"/> to return</param>
		/// <param name="id_">ID of the job to retrieve</param>
		/// <returns>Job information as specifified in <typeparamref name="T"/>.</returns>
		/// <exception cref="System.PlatformNotSupportedException">This method requires the Windows Operating System</exception>
		/// <exception cref="Win32PrintException"></exception>
		private T RetrieveJobInfo<T>(uint level_, uint id_) where T : struct
		{
			if (!RuntimeInformation.IsOSPlatform(OSPlatform.Windows))
				throw new PlatformNotSupportedException();

			IntPtr buffer = IntPtr.Zero;

			try
			{
				if (!UnsafeNativeMethods.GetJob(_handle, id_, level_, IntPtr.Zero, 0, out uint bufferSize))
				{
					if (Marshal.GetLastWin32Error() != UnsafeNativeMethods.ERROR_INSUFFICIENT_BUFFER)
						throw new Win32PrintException($"Could not determine buffer size needed for job {id_} on printer '{Name}'");
				}

				if (bufferSize == 0)
					throw new Win32PrintException($"Could not determine buffer size needed for print job info for job {id_} on printer '{Name}'");

				buffer = Marshal.AllocHGlobal((int)bufferSize);

				if (!UnsafeNativeMethods.GetJob(_handle, id_, level_, buffer, bufferSize, out bufferSize))
					throw new Win32PrintException($"Could not retrieve print job info for job {id_} on printer '{Name}'");

				return (T)Marshal.PtrToStructure(buffer, typeof(T));
			}
			finally
			{
				if (buffer != IntPtr.Zero)
					Marshal.FreeHGlobal(buffer);
			}
		}

		/// <summary>
		/// Gets a print job using the given builder instance.
		/// </summary>
		/// <param name="builder_">The builder instance to use to retrieve the job.</param>
		/// <param name="id_">The ID of the job to retrieve</param>
		/// <returns>Job object created by the builder instance</returns>
		/// <exception cref="System.PlatformNotSupportedException">This method requires the Windows Operating System</exception>
		/// <exception cref="Win32PrintException"></exception>
		private Job RetrieveJob(IJobInfoBuilder builder_, uint id_)
		{
			if (!RuntimeInformation.IsOSPlatform(OSPlatform.Windows))
				throw new PlatformNotSupportedException();

			IntPtr buffer = IntPtr.Zero;

			try
			{
				var infoLevel = builder_.GetJobInfoLevel();

				if (!UnsafeNativeMethods.GetJob(_handle, id_, infoLevel, IntPtr.Zero, 0, out uint bufferSize))
				{
					if (Marshal.GetLastWin32Error() != UnsafeNativeMethods.ERROR_INSUFFICIENT_BUFFER)
						throw new Win32PrintException($"Could not determine buffer size needed for job {id_} on printer '{Name}'");
				}

				if (bufferSize == 0)
					throw new Win32PrintException($"Could not determine buffer size needed for print job info for job {id_} on printer '{Name}'");

				buffer = Marshal.AllocHGlobal((int)bufferSize);

				if (!UnsafeNativeMethods.GetJob(_handle, id_, infoLevel, buffer, bufferSize, out bufferSize))
					throw new Win32PrintException($"Could not retrieve print job info for job {id_} on printer '{Name}'");

				return builder_.Create(buffer);
			}
			finally
			{
				if (buffer != IntPtr.Zero)
					Marshal.FreeHGlobal(buffer);
			}
		}

		/// <summary>
		/// Gets a print job associated with the printer.
		/// </summary>
		/// <param name="level_">Job info level to retrieve. This determines the type of job information to retrieve</param>
		/// <param name="id_">ID of the job to retrieve</param>
		/// <returns>Job object for job on printer</returns>
		/// <exception cref="System.PlatformNotSupportedException">This method requires the Windows Operating System</exception>
		/// <exception cref="System.InvalidOperationException">Only job levels 1 and 2 are supported</exception>
		public Job GetJob(uint level_, uint id_)
		{
			if (!RuntimeInformation.IsOSPlatform(OSPlatform.Windows))
				throw new PlatformNotSupportedException();

			switch (level_)
			{
				case 1:
					return (RetrieveJob(new JobInfo1Builder(), id_));

				case 2:
					return (RetrieveJob(new JobInfo2Builder(false), id_));

				default:
					throw new System.InvalidOperationException("Only job levels 1 and 2 are supported");
			}
		}

		/// <summary>
		/// Get basic information for the specified print job.
		/// </summary>
		/// <param name="id_">The id of the print job.</param>
		/// <returns>Job information that was successfully retrieved.</returns>
		/// <exception cref="System.PlatformNotSupportedException">This method requires the Windows Operating System</exception>
		public Job GetJob(uint id_)
		{
			if (!RuntimeInformation.IsOSPlatform(OSPlatform.Windows))
				throw new PlatformNotSupportedException();

			return RetrieveJob(new JobInfo1Builder(), id_);
		}

		/// <summary>
		/// Get detailed information about a print job.
		/// </summary>
		/// <param name="id_">The id of the print job.</param>
		/// <param name="includeDevMode_">A value indicating whether to include the DevMode object in the printer info when possible.</param>
		/// <returns>Gets the detailed information about the job that was successfully retrieved.</returns>
		/// <exception cref="System.PlatformNotSupportedException">This method requires the Windows Operating System</exception>
		public Job GetDetailedJob(uint id_, bool includeDevMode_ = false)
		{
			if (!RuntimeInformation.IsOSPlatform(OSPlatform.Windows))
				throw new PlatformNotSupportedException();

			return RetrieveJob(new JobInfo2Builder(includeDevMode_), id_);
		}

		/// <summary>
		/// Updates the status of a print job associated with the printer.
		/// </summary>
		/// <param name="id_">ID of the job</param>
		/// <param name="status_">
		/// New status of the job.
		/// Valid values are:
		/// 	JOB_STATUS_PAUSED
		///         JOB_STATUS_ERROR
		///         JOB_STATUS_OFFLINE
		///         JOB_STATUS_PAPEROUT
		/// </param>
		/// <param name="statusDesc_">
		/// Text of the user-defined (custom) status of the print job
		/// </param>
		/// <exception cref="System.PlatformNotSupportedException">This method requires the Windows Operating System</exception>
		/// <exception cref="Win32PrintException">Could not set status of job {0} for printer '{1}'</exception>
		public void UpdateJobStatus(uint id_, JobStatus status_, string statusDesc_)
		{
			if (!RuntimeInformation.IsOSPlatform(OSPlatform.Windows))
				throw new PlatformNotSupportedException();

			IntPtr buffer = IntPtr.Zero;

			try
			{
				// The current JobInfo1 is read first so that the other fields are sent back
				// unchanged and only the status and text are replaced.
				var info = RetrieveJobInfo<JobInfo1>(1, id_);
				info.Status     = (uint)status_;
				info.StatusDesc = statusDesc_;
				// Position 0 leaves the job's place in the queue unchanged.
				info.Position   = 0;

				buffer = Marshal.AllocHGlobal(Marshal.SizeOf(info));

				Marshal.StructureToPtr(info, buffer, false);

				// A command of 0 means only the struct is applied and no job control is run.
				if (!UnsafeNativeMethods.SetJob(_handle, id_, 1, buffer, 0))
					throw new Win32PrintException($"Could not set status of job {id_} for printer '{Name}'");
			}
			finally
			{
				if (buffer != IntPtr.Zero)
				{
					// We need to destroy the structure here as it contains all the string pointers
					Marshal.DestroyStructure(buffer, typeof(JobInfo1));
					Marshal.FreeHGlobal(buffer);
				}
			}
		}

		/// <summary>
		/// Executes a command on a print job associated with the printer.
		/// </summary>
		/// <param name="id_">ID of the job</param>
		/// <param name="cmd_">
		/// Command to be executed on the print job.
		/// Valid values are:
		///     JOB_CONTROL_PAUSE
		///     JOB_CONTROL_RESUME
		///     JOB_CONTROL_CANCEL
		///     JOB_CONTROL_RESTART
		///     JOB_CONTROL_DELETE
		///     JOB_CONTROL_SENT_TO_PRINTER
		///     JOB_CONTROL_LAST_PAGE_EJECTED
		/// </param>
		/// <exception cref="System.PlatformNotSupportedException">This method requires the Windows Operating System</exception>
		/// <exception cref="Win32PrintException">Could not execute '{0}' command on job {1} for printer '{2}'</exception>
		public void ExecuteJobCommand(uint id_, JobControl cmd_)
		{
			if (!RuntimeInformation.IsOSPlatform(OSPlatform.Windows))
				throw new PlatformNotSupportedException();

			// Level 0 with a null buffer runs only the command.
			if (!UnsafeNativeMethods.SetJob(_handle, id_, 0, IntPtr.Zero, (uint)cmd_))
				throw new Win32PrintException($"Could not execute '{cmd_}' command on job {id_} for printer '{Name}'");
		}

		/// <summary>
		/// Gets a collection of print jobs associated with the printer.
		/// </summary>
		/// <param name="level_">
		/// Job info level
		/// </param>
		/// <param name="firstJob_">
		/// First job ID / offset to start retrieving jobs
		/// </param>
		/// <param name="numJobs_">
		/// Number of jobs to retrieve
		/// </param>
		/// <param name="includeDevMode_">A value indicating whether to include the DevMode object in the printer info when possible (only for job level 2)</param>
		/// <returns>
		/// Collection of jobs.
		/// </returns>
		/// <exception cref="System.PlatformNotSupportedException">This method requires the Windows Operating System</exception>
		/// <exception cref="System.InvalidOperationException">Only job levels 1 and 2 are supported</exception>
		public IEnumerable<Job> GetJobs(uint level_, uint firstJob_ = 0, uint numJobs_ = 100, bool includeDevMode_ = false)
		{
			if (!RuntimeInformation.IsOSPlatform(OSPlatform.Windows))
				throw new PlatformNotSupportedException();

			switch (level_)
			{
				case 1:
					return GetJobs(new JobInfo1Builder(), firstJob_, numJobs_);

				case 2:
					return GetJobs(new JobInfo2Builder(includeDevMode_), firstJob_, numJobs_);

				default:
					throw new System.InvalidOperationException("Only job levels 1 and 2 are supported");
			}
		}

		/// <summary>
		/// Gets a collection of print jobs associated with the printer.
		/// </summary>
		/// <param name="builder_">The builder instance to create the jobs with</param>
		/// <param name="firstJob_">
		/// First job ID / offset to start retrieving jobs
		/// </param>
		/// <param name="numJobs_">
		/// Number of jobs to retrieve
		/// </param>
		/// <returns>
		/// Collection of jobs.
		/// </returns>
		/// <exception cref="System.PlatformNotSupportedException">This method requires the Windows Operating System</exception>
		/// <exception cref="Win32PrintException"></exception>
		/// <exception cref="Win32PrintException">Could not determine buffer size needed for job info</exception>
		/// <exception cref="Win32PrintException">Could not retrieve job info</exception>
		private List<Job> GetJobs(IJobInfoBuilder builder_, uint firstJob_, uint numJobs_)
		{
			if (!RuntimeInformation.IsOSPlatform(OSPlatform.Windows))
				throw new PlatformNotSupportedException();

			var printerJobs = new List<Job>();

			var level = builder_.GetJobInfoLevel();

			// The first call passes a null buffer only to learn the size needed.
			// ERROR_INSUFFICIENT_BUFFER is the expected failure; any other error is fatal.
			if (!UnsafeNativeMethods.EnumJobs(_handle, firstJob_, numJobs_, level, IntPtr.Zero, 0, out uint bufferSize, out uint numJobs))
			{
				if (Marshal.GetLastWin32Error() != UnsafeNativeMethods.ERROR_INSUFFICIENT_BUFFER)
					throw new Win32PrintException("Could not determine buffer size needed for job info");
			}

			// A zero size means there are no jobs in the requested range, so the method returns an
			// empty list rather than throwing.
			if (bufferSize == 0)
				return printerJobs;

			var buffer = IntPtr.Zero;

			try
			{
				buffer = Marshal.AllocHGlobal((int)bufferSize);

				if (!UnsafeNativeMethods.EnumJobs(_handle, firstJob_, numJobs_, level, buffer, bufferSize, out bufferSize, out numJobs))
					throw new Win32PrintException("Could not retrieve job info");

				// The spooler returns an array of fixed-size job structs followed by their string
				// data. Stepping by the builder's struct size walks that array, so GetStructSize
				// must match the level the builder asks for.
				var structSize = builder_.GetStructSize();

				var offset = buffer.ToInt64();

				// numJobs comes from the second call, because the job count can change between the
				// two calls.
				for (var x = 0; x < numJobs; x++)
				{
					// Each Job must copy everything it needs before the buffer is freed in
					// finally, because its string pointers point into that buffer.
					printerJobs.Add(builder_.Create(new System.IntPtr(offset)));
					offset += structSize;
				}
			} finally {
				if (buffer != IntPtr.Zero)
					Marshal.FreeHGlobal(buffer);
			}

			return printerJobs;
		}

		#endregion Printer Information Methods

		#region Printer Data Methods

		/// <summary>
		/// Recursively fetches all the printer data keys
		/// </summary>
		/// <param name="includeData">If true, include values for each key</param>
		/// <param name="parentKey">Should be null on first call.  Used internally for recursive calls.</param>
		/// <returns></returns>
		/// <exception cref="System.PlatformNotSupportedException">This method requires the Windows Operating System</exception>
		/// <exception cref="Win32PrintException">Could not retrieve printer data keys - Error determining number of bytes needed</exception>
		/// <exception cref="Win32PrintException">Could not retrieve printer data keys - Error retrieving data</exception>
		public IEnumerable<PrinterKey> GetPrinterDataKeys(bool includeData = true, PrinterKey parentKey = null)
		{
			if (!RuntimeInformation.IsOSPlatform(OSPlatform.Windows))
				throw new PlatformNotSupportedException();

			// The size probe is only accepted when it returns ERROR_MORE_DATA. Any other code,
			// including success with a zero-length buffer, is treated as a failure.
			if (UnsafeNativeMethods.EnumPrinterKey(_handle, parentKey?.FullPath ?? string.Empty, null, 0, out uint bytes) != UnsafeNativeMethods.ERROR_MORE_DATA)
				throw new Win32PrintException("Could not retrieve printer data keys - Error determining number of bytes needed");
			// A reply of four bytes or less holds no key name, only the terminating NULs (two
			// UTF-16 NULs take four bytes), so the enumeration stops here.
			if (bytes <= 4)
				return Array.Empty<PrinterKey>();

			// The spooler reports a byte count, but the buffer is UTF-16 chars, so it is halved.
			// For example, 40 bytes gives 20 chars.
			var buffer = new char[bytes / sizeof(char)];

			if (UnsafeNativeMethods.EnumPrinterKey(_handle, parentKey?.FullPath ?? string.Empty, buffer, bytes, out _) != 0)
				throw new Win32PrintException("Could not retrieve printer data keys - Error retrieving data");

			// Empty names are dropped so that a stray NUL does not create a key with an empty
			// path.
			var subkeys = EnumDoubleNullString(buffer).Where(k => !string.IsNullOrEmpty(k)).Select(k => new PrinterKey(k, parentKey)).ToArray();

			parentKey?.SubKeys.AddRange(subkeys);

			if (includeData)
			{
				foreach (var subkey in subkeys)
					PopulatePrinterDataValues(subkey);
			}

			// Recursion happens after this level's subkeys exist and have their values. Each child
			// then attaches its own subkeys to that child's SubKeys, so the whole tree hangs off
			// the top-level array that is returned.
			foreach (var subkey in subkeys)
				GetPrinterDataKeys(includeData, subkey);

			return subkeys;
		}

		/// <summary>
		/// Retrieves printer data value.
		/// </summary>
		/// <param name="keyName">
		/// Key containing printer data.
		/// </param>
		/// <param name="valueName">
		/// Name of value to retrieve.
		/// </param>
		/// <returns>
		/// Value as the object it is stored as.
		/// </returns>
		/// <exception cref="System.PlatformNotSupportedException">This method requires the Windows Operating System</exception>
		/// <exception cref="Win32PrintException"></exception>
		public object GetPrinterData(string keyName, string valueName)
		{
			if (!RuntimeInformation.IsOSPlatform(OSPlatform.Windows))
				throw new PlatformNotSupportedException();

			var result = UnsafeNativeMethods.GetPrinterDataEx(_handle, keyName, valueName, out uint type, IntPtr.Zero, 0, out uint bytes);
			// Success on a zero-length probe means the value holds no data, so null is returned
			// rather than a parsed value.
			if (result == UnsafeNativeMethods.ERROR_SUCCESS)
				return null;
			if (result != UnsafeNativeMethods.ERROR_MORE_DATA)
				throw new Win32PrintException($"Error retrieving printer data - KEY({keyName}) VALUE({valueName})");
			if (bytes == 0)
				return null;

			IntPtr data = IntPtr.Zero;
			try {
				data = Marshal.AllocHGlobal((int)bytes);

				// The second call reports the actual type and size. Those, not the probe's values,
				// are what drive parsing.
				result = UnsafeNativeMethods.GetPrinterDataEx(_handle, keyName, valueName, out type, data, bytes, out bytes);
				if (result != UnsafeNativeMethods.ERROR_SUCCESS)
					throw new Win32PrintException($"Error retrieving printer data - KEY({keyName}) VALUE({valueName})");

				return ParsePrinterDataValue(type, data, bytes);
			} finally {
				if (data != IntPtr.Zero)
					Marshal.FreeHGlobal(data);
			}
		}

		/// <summary>
		/// Enumerates the values for the specified printer data and adds them to the specified temporary key.
		/// </summary>
		/// <param name="key">The temporary key to add the printer data to</param>
		/// <exception cref="System.PlatformNotSupportedException">This method requires the Windows Operating System</exception>
		/// <exception cref="Win32PrintException">Could not retrieve printer data values - Error determining number of bytes needed</exception>
		/// <exception cref="Win32PrintException">Could not retrieve printer data values - Error retrieving values</exception>
		private void PopulatePrinterDataValues(PrinterKey key)
		{
			if (!RuntimeInformation.IsOSPlatform(OSPlatform.Windows))
				throw new PlatformNotSupportedException();

			var result = UnsafeNativeMethods.EnumPrinterDataEx(_handle, key.FullPath, IntPtr.Zero, 0, out uint bytes, out uint values);
			// Success with zero values means the key is empty. Success with a nonzero count falls
			// through to the ERROR_MORE_DATA check below and throws.
			if (result == UnsafeNativeMethods.ERROR_SUCCESS && values == 0)
				return;
			if (result != UnsafeNativeMethods.ERROR_MORE_DATA)
				throw new Win32PrintException("Could not retrieve printer data values - Error determining number of bytes needed");

			IntPtr buffer = IntPtr.Zero;
			try {
				buffer = Marshal.AllocHGlobal((int)bytes);

				result = UnsafeNativeMethods.EnumPrinterDataEx(_handle, key.FullPath, buffer, bytes, out bytes, out values);
				if (result != UnsafeNativeMethods.ERROR_SUCCESS)
					throw new Win32PrintException("Could not retrieve printer data values - Error retrieving values");
				if (values == 0)
					return;

				var offset = buffer;
				var type = typeof(PrinterEnumValues);
				var size = Marshal.SizeOf(type);

				// Entries are fixed-size structs laid end to end at the start of the buffer. Their
				// name and data pointers point into the same buffer, so every value must be parsed
				// before the finally block frees it.
				for (var i = 0; i < values; i++) {
					var val = (PrinterEnumValues)Marshal.PtrToStructure(offset, type);
					// If two entries share a name, the later one replaces the earlier one in the
					// dictionary.
					key.Values[val.pValueName] = ParsePrinterDataValue(val.dwType, val.pData, val.cbData);

					offset = new IntPtr(offset.ToInt64() + size);
				}
			} finally {
				if (buffer != IntPtr.Zero)
					Marshal.FreeHGlobal(buffer);
			}
		}

		/// <summary>
		/// Parses the <paramref name="pData"/> based on the type indicator in <paramref name="type"/>.
		/// </summary>
		/// <param name="type">An integer indicating the type of data stored in <paramref name="pData"/></param>
		/// <param name="pData">A pointer to the data</param>
		/// <param name="cbData">The size, in bytes, of the data stored in <paramref name="pData"/></param>
		/// <returns></returns>
		private static object ParsePrinterDataValue(uint type, IntPtr pData, uint cbData)
		{
			switch (type) {
				case UnsafeNativeMethods.REG_NONE:
					return null;

				case UnsafeNativeMethods.REG_SZ:
				case UnsafeNativeMethods.REG_EXPAND_SZ:
				case UnsafeNativeMethods.REG_LINK:
					// The string is read up to its first NUL, so cbData is not used for these
					// types.
					return Marshal.PtrToStringAuto(pData);

				case UnsafeNativeMethods.REG_BINARY:
					var binaryResult = new byte[cbData];

					Marshal.Copy(pData, binaryResult, 0, binaryResult.Length);

					return binaryResult;

				case UnsafeNativeMethods.REG_DWORD_LITTLE_ENDIAN:
					// unchecked keeps a DWORD above int.MaxValue as its unsigned value rather than
					// a negative one.
					return unchecked((uint)Marshal.ReadInt32(pData));

				case UnsafeNativeMethods.REG_DWORD_BIG_ENDIAN:
					// REG_DWORD_BIG_ENDIAN values are stored most significant byte first, so the
					// little-endian read is reversed here. The first step swaps the 16-bit halves
					// and the second swaps the bytes within each half, so 0x11223344 becomes
					// 0x33441122 and then 0x44332211.
					uint be = unchecked((uint)Marshal.ReadInt32(pData));
					be = (be >> 16) | (be << 16);
					be = ((be & 0xFF00FF00) >> 8) | ((be & 0x00FF00FF) << 8);

					return be;

				case UnsafeNativeMethods.REG_MULTI_SZ:
					// cbData is a byte count, so it is halved to a char count. Trailing NULs are
					// trimmed before splitting, so "a\0b\0\0" gives ["a","b"].
					return (Marshal.PtrToStringAuto(pData, (int)(cbData / sizeof(char))) ?? string.Empty).TrimEnd('\0').Split('\0').ToArray();

				case UnsafeNativeMethods.REG_QWORD_LITTLE_ENDIAN:
					return unchecked((ulong)Marshal.ReadInt64(pData));

				default:
					// Unrecognised registry types are returned as null, just like REG_NONE.
					return null;
			}
		}

		/// <summary>
		/// Converts a string containing multiple strings terminated by NULL to a IEnumerable interface.
		/// </summary>
		/// <param name="doubleNullString">The double null-terminated string</param>
		/// <returns>IEnumerable of strings</returns>
		private static IEnumerable<string> EnumDoubleNullString(char[] doubleNullString)
		{
			int startofs = -1;

			// The last char is never visited because it is the second terminator of the list. Each
			// NUL closes the string that began after the previous NUL, so "ab\0c\0\0" yields "ab"
			// and "c". A leading NUL yields an empty string, which callers filter out.
			for (var i = 0; i < doubleNullString.Length - 1; i++)
			{
				if (doubleNullString[i] != '\0')
					continue;

				yield return new string(doubleNullString, startofs + 1, i - (startofs + 1));

				startofs = i;
			}
		}

		#endregion Printer Data Methods

		#region Printer Security Methods

		/// <summary>
		/// Gets an instance of the <see cref="PrinterSecurity" /> class, which represents the access control and audit rules for this printer.
		/// </summary>
		/// <param name="sections"><see cref="AccessControlSections"/></param>
		/// <returns>
		/// An instance of the <see cref="PrinterSecurity" /> class that represents the specified access control sections of the security descriptor associated with the current <see cref="Printer" /> object
		/// </returns>
		/// <exception cref="System.PlatformNotSupportedException">This method requires the Windows Operating System</exception>
		public PrinterSecurity GetSecurity(System.Security.AccessControl.AccessControlSections? sections = null)
		{
			if (!RuntimeInformation.IsOSPlatform(OSPlatform.Windows))
				throw new PlatformNotSupportedException();

			// Null sections means the whole descriptor is requested.
			return new PrinterSecurity(_handle, sections ?? AccessControlSections.All);
		}

		#endregion Printer Security Methods

		#region Misc Methods

		/// <summary>
		/// The handle is returned without transferring ownership. It becomes null after Dispose.
		/// </summary>
		internal SafePrinterHandle GetSafeHandle() { return _handle; }

		protected virtual void Dispose(bool disposing)
		{
			if (!disposedValue)
			{
				// This check lets Dispose run safely more than once. Setting _handle to null makes
				// later calls on this object fail rather than reuse a closed handle.
				if (_handle != null && !_handle.IsClosed)
				{
					_handle.Close();
					_handle = null;
				}

				disposedValue = true;
			}
		}
		public void Dispose()
		{
			Dispose(disposing: true);
		}

		#endregion Misc Methods

		#endregion Methods
	}
}
