/*
 * Adds IPP message details as properties on a structured log entry. The version,
 * operation-or-status code, request id and message type name are always attached. Only when Trace
 * logging is enabled does it also walk every attribute group and attribute in the message, so that
 * costly enumeration is skipped at normal log levels.
 */
using TALMEVIO.IPP;
using TALMEVIO.Logging.Structured;
using Microsoft.Extensions.Logging;
using System.Globalization;

namespace TALMEVIO.PersonalPrint.Service.Services.IPP
{
    public static class ILoggerExtensions
    {
        public static StructuredLogBuilder WithIppMessage(this ILogger logger, TALMEVIO.IPP.Message message)
        {
            var builder = logger
                .WithProperty("ippVersion", $"{message.MajorVersion}.{message.MinorVersion}")
                .WithProperty("ippOperationOrStatus", message.OperationOrStatus.ToString("x4", CultureInfo.InvariantCulture))
                .WithProperty("ippRequestId", message.RequestId)
                .WithProperty("messageType", message.GetType().Name);

            // Without Trace enabled the caller gets only the header properties, and the message's
            // groups are never enumerated.
            if (!logger.IsEnabled(LogLevel.Trace))
            {
                return builder;
            }

            var groups = message.GetGroupsToEncode();

            int groupCount = 0;
            foreach (var attributeGroup in groups)
            {
                // Groups are numbered in encoding order, so the keys run ipp:g0, ipp:g1 and so on,
                // each holding the group's delimiter tag in hex.
                builder.WithProperty($"ipp:g{groupCount}", attributeGroup.DelimiterTag.ToString("x"));

                foreach (var attribute in attributeGroup)
                {
                    // Each attribute is keyed by its group index and attribute name, for example
                    // ipp:g1:printer-uri.
                    builder.WithProperty($"ipp:g{groupCount}:{attribute.Metadata.Name}", attribute.ToString()!);
                }
                groupCount++;
            }

            return builder;
        }
    }
}
