/*
 * Reads typed details back out of buffered entries and renders entries as one-line text in two
 * layouts, each appending exception text through the same helper.
 */
using TALMEVIO.Logging.Events;
using System;
using System.Globalization;

namespace TALMEVIO.Logging
{
	public static class BufferedLogEntryExtensions
	{
		/// <summary>
		/// Succeeds only when the entry was logged with a DetailedEvent or
		/// FormattedDetailedEventMessage state of exactly this TDetails; any other state yields
		/// null and false.
		/// </summary>
		public static bool TryGetDetails<TDetails>(this BufferedLogEntry entry, out TDetails details) where TDetails: class
		{
			if(entry is BufferedLogEntry<DetailedEvent<TDetails>> detailedEntry)
			{
				details = (TDetails)detailedEntry.State.Details;
				return true;
			}
			else if (entry is BufferedLogEntry<FormattedDetailedEventMessage<TDetails>> formattedDetailedEntry)
			{
				details = (TDetails)formattedDetailedEntry.State.Details;
				return true;
			}
			else
			{
				details = null;
				return false;
			}
		}

		/// <summary>
		/// Matches the same two state types as the class overload, but returns the value as
		/// nullable so the miss case can be null.
		/// </summary>
		public static bool TryGetDetails<TDetails>(this BufferedLogEntry entry, out TDetails? details) where TDetails : struct
		{
			if (entry is BufferedLogEntry<DetailedEvent<TDetails>> detailedEntry)
			{
				details =  detailedEntry.State.Details;
				return true;
			}
			else if (entry is BufferedLogEntry<FormattedDetailedEventMessage<TDetails>> formattedDetailedEntry)
			{
				details = formattedDetailedEntry.State.Details;
				return true;
			}
			else
			{
				details = null;
				return false;
			}
		}

		public static string ToVpsxStyleLogString(this BufferedLogEntry entry, string applicationAlias, Func<int, string> eventIdFormatter = null, Func<BufferedLogEntry, string> messagePrefixFormatter = null, bool appendStackTrace = false)
		{
			var timeFormatted = entry.CreatedTime.ToString("dd MMM yyyy HH:mm:ss", CultureInfo.InvariantCulture);
			// Takes the first letter of the level name, so Warning becomes W and Error becomes E.
			var logLevelCode = entry.LogLevel.ToString().Substring(0, 1).ToUpper();
			// Without a formatter, the id is zero-padded to four digits: id 42 becomes 0042, so
			// alias APP at Warning gives APP0042W.
			var eventId = eventIdFormatter?.Invoke(entry.EventId) ?? entry.EventId.ToString("D4", CultureInfo.InvariantCulture);
			var messagePrefix = messagePrefixFormatter == null ? "" : messagePrefixFormatter(entry) + " ";
			var log = $"{timeFormatted} {applicationAlias}{eventId}{logLevelCode} <{entry.Category}> {messagePrefix}{entry.Message}";
			return log.AddExceptionToLog(entry, appendStackTrace);
		}

		public static string ToBasicLogString(this BufferedLogEntry entry, bool appendStackTrace = false)
		{
			// The round-trip format keeps the full offset and the fractional seconds.
			var timeFormatted = entry.CreatedTime.ToString("O");
			var logLevelCode = entry.LogLevel.ToString();
			var log = $"{logLevelCode}::{entry.Category}::{timeFormatted}:: {entry.Message}";
			return log.AddExceptionToLog(entry, appendStackTrace);
		}

		private static string AddExceptionToLog(this string log, BufferedLogEntry entry, bool appendStackTrace = false)
		{
			if (entry.Exception == null)
			{
				return log;
			}
			// Without the stack trace, only the exception type's full name and its message are
			// written.
			var exception = appendStackTrace ? entry.Exception.ToString() : $"{entry.Exception.GetType().FullName}: {entry.Exception.Message}";

			return log + Environment.NewLine + "Exception:: " + exception;
		}
	}
}
