/*
 * Adds extension methods that sort operation codes into two classes and turn status codes into
 * display text. IsStandardOperation is the negation of IsVpsxOperation, so each operation value
 * falls in exactly one class. ToFriendlyString is a stateless lookup: each listed status code maps
 * to a fixed English string prefixed with its category, and every other code falls through to one
 * shared fallback.
 */
namespace TALMEVIO.IPP {
	public static class OperationExtensions {
		public static bool IsVpsxOperation(this Operation oper) {
			// The enum value is cast to a signed 16-bit number before the comparison, so 0x6001
			// counts as Vpsx and 0x0002 does not, while any value whose top bit is set becomes
			// negative after the cast and is treated as standard.
			return ((short) oper) >= 0x6000;
		}

		public static bool IsStandardOperation(this Operation oper) {
			// Defining this as the inverse of IsVpsxOperation means the two checks can never
			// overlap or disagree, and moving the threshold there moves the boundary for both.
			return !IsVpsxOperation(oper);
		}
	}

	public static class StatusCodeExtensions {
		public static string ToFriendlyString(this StatusCode code) {
			// The strings carry a 'Client error', 'Server error' or 'TALMEVIO error' prefix so
			// callers can show them as they are; the success codes have no prefix.
			switch (code) {
			    // Success
				case StatusCode.Ok:
					return "Success";
				case StatusCode.SuccessOkIgnoredOrSubstitutedAttrs:
					return "Success (ignored or substituted attributes)";
				case StatusCode.SuccessOkConflictingAttrs:
					return "Success (conflicting attributes)";

                // Client error
				case StatusCode.ClientErrorBadRequest:
					return "Client error - Bad request";
				case StatusCode.ClientErrorForbidden:
					return "Client error - Forbidden";
				case StatusCode.ClientErrorNotAuthenticated:
					return "Client error - Not authenticated";
				case StatusCode.ClientErrorNotAuthorized:
					return "Client error - Not authorized";
				case StatusCode.ClientErrorNotPossible:
					return "Client error - Not possible";
				case StatusCode.ClientErrorTimeout:
					return "Client error - Request timeout";
				case StatusCode.ClientErrorNotFound:
					return "Client error - Resource not found";
				case StatusCode.ClientErrorGone:
					return "Client error - Resource no longer exists";
				case StatusCode.ClientErrorRequestEntityTooLarge:
					return "Client error - Request entity too large";
				case StatusCode.ClientErrorRequestValueTooLarge:
					return "Client error - Request value too large";
				case StatusCode.ClientErrorDocFormatNotSupported:
					return "Client error - Document format not supported";
				case StatusCode.ClientErrorAttrsOrValuesNotSupported:
					return "Client error - Attributes or values not supported";
				case StatusCode.ClientErrorUriSchemeNotSupported:
					return "Client error - URI scheme not supported";
				case StatusCode.ClientErrorCharsetNotSupported:
					return "Client error - Charset not supported";
				case StatusCode.ClientErrorConflictingAttrs:
					return "Client error - Conflicting attributes";
				case StatusCode.ClientErrorCompressionNotSupported:
					return "Client error - Compression not supported";
				case StatusCode.ClientErrorCompressionError:
					return "Client error - Compression error";
				case StatusCode.ClientErrorDocFormatError:
					return "Client error - Document format error";
				case StatusCode.ClientErrorDocAccessError:
					return "Client error - Document access error";

				// Server error
				case StatusCode.ServerErrorInternalError:
					return "Server error - Internal error";
				case StatusCode.ServerErrorOperationNotSupported:
					return "Server error - Operation not supported";
				case StatusCode.ServerErrorServiceUnavailable:
					return "Server error - Service unavailable";
				case StatusCode.ServerErrorVersionNotSupported:
					return "Server error - Version not supported";
				case StatusCode.ServerErrorDeviceError:
					return "Server error - Device error";
				case StatusCode.ServerErrorTemporaryError:
					return "Server error - Temporary error";
				case StatusCode.ServerErrorNotAcceptingJobs:
					return "Server error - Not accepting jobs";
				case StatusCode.ServerErrorBusy:
					return "Server error - Busy";
				case StatusCode.ServerErrorJobCanceled:
					return "Server error - Job canceled";
				case StatusCode.ServerErrorMultipleJobsNotSupported:
					return "Server error - Multiple jobs not supported";
				// TALMEVIO Errors
				case StatusCode.TALMEVIOErrorNoJobsFound:
					return "TALMEVIO error - No jobs found";
				case StatusCode.TALMEVIOErrorPrinterOffline:
					return "TALMEVIO error - Printer offline";
				case StatusCode.TALMEVIOErrorPrinterStopped:
					return "TALMEVIO error - Printer stopped";
				case StatusCode.TALMEVIOErrorPrinterBusy:
					return "TALMEVIO error - Printer busy";
				case StatusCode.TALMEVIOErrorWorkstationUnavailable:
					return "TALMEVIO error - Workstation unavailable";
				case StatusCode.TALMEVIOErrorReadOnlyMode:
					return "TALMEVIO error - Read-only mode";
				case StatusCode.TALMEVIOErrorLicenseError:
				    return "TALMEVIO error - License error";
                case StatusCode.TALMEVIOErrorNotInitialized:
				    return "TALMEVIO error - Not initialized";
				// Any status code without its own case returns this same generic text. This
				// includes codes that exist in the enum but are not listed above, so the text
				// cannot be used to recover the original code.
				default:
					return "Unknown IPP error";
			}
		}
	}
}
