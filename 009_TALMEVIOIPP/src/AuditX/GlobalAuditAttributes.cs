using System;
using TALMEVIO.IPP;
using TALMEVIO.IPP.Attributes;

namespace TALMEVIO.IPP.AuditX
{
    /// <summary>
    /// Wire names of the global audit attributes; changing one changes the encoded record.
    /// </summary>
    public static class GlobalAuditAttributeNames
    {
        public const string Product = "product";
        public const string SystemId = "system-id";
        public const string Hostname = "hostname";
        public const string Description = "record-description";
        public const string Type = "record-type";
        public const string FixLevel = "fix-level";
        public const string CreationTime = "creation-time";
    }
    /// <summary>
    /// Global header attributes shared by the records in an audit stream; derives from
    /// JobAttributeSet so it can be encoded as a job group.
    /// </summary>
    public class GlobalAuditAttributes : JobAttributeSet
    {
        /// <summary>
        /// Static and shared by all instances. Type, fix level and creation time need integer and
        /// date-time attributes, so these setters must get values of those types.
        /// </summary>
        private static IAttribute[] _prototypes = new IAttribute[] {
            TextAttribute.Prototype(GlobalAuditAttributeNames.Product),
            TextAttribute.Prototype(GlobalAuditAttributeNames.SystemId),
            TextAttribute.Prototype(GlobalAuditAttributeNames.Hostname),
            TextAttribute.Prototype(GlobalAuditAttributeNames.Description),
            IntegerAttribute.Prototype(GlobalAuditAttributeNames.Type),
            IntegerAttribute.Prototype(GlobalAuditAttributeNames.FixLevel),
            DateTimeAttribute.Prototype(GlobalAuditAttributeNames.CreationTime),
            };

        /// <summary>
        /// Sets up the Global Attributes object.
        /// </summary>
        public GlobalAuditAttributes()
        {
            // Until this runs, none of the names above can be read or set on this instance.
            RegisterPrototypes(_prototypes);
        }

        //-----------------------------
        // IPP Attributes
        //-----------------------------
        /// <summary>
        /// The product name
        /// </summary>
        /// <value>string</value>
        public string Product
        {
            get { return GetText(GlobalAuditAttributeNames.Product); }
            set { SetValue(GlobalAuditAttributeNames.Product, value); }
        }

        /// <summary>
        /// The system Id.
        /// </summary>
        /// <value>string</value>
        public string SystemId
        {
            get { return GetText(GlobalAuditAttributeNames.SystemId); }
            set { SetValue(GlobalAuditAttributeNames.SystemId, value); }
        }

        /// <summary>
        /// The host name of the machine.
        /// </summary>
        /// <value></value>
        public string Hostname
        {
            get { return GetText(GlobalAuditAttributeNames.Hostname); }
            set { SetValue(GlobalAuditAttributeNames.Hostname, value); }
        }

        /// <summary>
        /// The description of the log.
        /// </summary>
        /// <value>string</value>
        public string Description
        {
            get { return GetText(GlobalAuditAttributeNames.Description); }
            set { SetValue(GlobalAuditAttributeNames.Description, value); }
        }

        /// <summary>
        /// The type of the audit file.
        /// </summary>
        /// <value>integer</value>
        public int Type
        {
            // Reads 0 when unset, so 0 should not be used as a real record type.
            get { return GetInt(GlobalAuditAttributeNames.Type, 0); }
            set { SetValue(GlobalAuditAttributeNames.Type, value); }
        }

        /// <summary>
        /// The fix level of the audit file.
        /// </summary>
        /// <value>integer</value>
        public int FixLevel
        {
            get { return GetInt(GlobalAuditAttributeNames.FixLevel, 0); }
            set { SetValue(GlobalAuditAttributeNames.FixLevel, value); }
        }

        /// <summary>
        /// The create time of the audit file.
        /// </summary>
        /// <value></value>
        public DateTimeOffset CreationTime
        {
            // Unlike the integer getters, this passes no default, so what an unset time returns
            // depends on GetDateTime.
            get { return GetDateTime(GlobalAuditAttributeNames.CreationTime); }
            set { SetValue(GlobalAuditAttributeNames.CreationTime, value); }
        }
    }
}
