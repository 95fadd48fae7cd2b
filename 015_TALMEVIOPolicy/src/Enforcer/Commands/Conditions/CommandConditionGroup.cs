/*
 * Combines conditions with AND or OR logic into one condition, and nested groups build trees that
 * ShouldApply walks recursively with short-circuit evaluation. XML serialization maps element
 * names to condition subclasses.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace TALMEVIO.Policy.Enforcer.Commands.Conditions
{
    public class CommandConditionGroup : CommandCondition
    {
        public enum GroupType
        {
            AND,
            OR
        };

        /// <summary>
        /// Each XmlElement attribute maps an element name to a subclass, so a new condition type
        /// must be listed here to be read from or written to XML.
        /// </summary>
        [System.Xml.Serialization.XmlElement("Driver", Namespace="", Type=typeof(DriverCondition))]
        [System.Xml.Serialization.XmlElement("PrinterName", Namespace="", Type=typeof(PrinterNameCondition))]
        [System.Xml.Serialization.XmlElement("PrinterComment", Namespace = "", Type = typeof(PrinterCommentCondition))]
        [System.Xml.Serialization.XmlElement("Group", Namespace = "", Type = typeof(CommandConditionGroup))]
        public List<CommandCondition> Conditions { get; set; }

        [System.Xml.Serialization.XmlAttribute("Logic")]
        public GroupType LogicType { get; set; }

        /// <summary>
        /// XmlSerializer needs this parameterless form; it defaults the logic to OR.
        /// </summary>
        public CommandConditionGroup()
        {
            this.Conditions = new List<CommandCondition>();
            this.LogicType = GroupType.OR;
        }

        public CommandConditionGroup(GroupType type_, IEnumerable<CommandCondition> conds_)
        {
            this.LogicType = type_;

            this.Conditions = (conds_ == null)
                ? new List<CommandCondition>()
                : new List<CommandCondition>(conds_);
        }

        /// <summary>
        /// Deep copy: each child is cloned through its own Clone, so editing the copy leaves this
        /// group untouched.
        /// </summary>
        public override object Clone()
        {
            return new CommandConditionGroup(
                this.LogicType,
                this.Conditions.Select(c => (CommandCondition)c.Clone()));
        }

        public bool HasConditions()
        {
            return (this.Conditions != null)
                ? (this.Conditions.Count > 0)
                : false;
        }

        /// <summary>
        /// Renders nested groups in parentheses, e.g. "(Driver Is 'X' OR Printer Name Starts With
        /// 'Y')".
        /// </summary>
        public override string ToString()
        {
            if (this.HasConditions())
            {
                var delim = (this.LogicType == GroupType.OR) ? " OR " : " AND ";
                return "(" + String.Join(delim, this.Conditions.Select(c => c.ToString())) + ")";
            }
            else
            {
                return "No Conditions Defined";
            }
        }

        /// <summary>
        /// Determines if the command conditions are valid and the command should be applied or not
        /// </summary>
        /// <param name="meta">Job metadata to compare the conditions against</param>
        /// <returns>True to apply the associated command, false otherwise</returns>
        public override bool ShouldApply(IJobMetadata meta)
        {
            // An empty group returns false under either logic, so an empty AND group never
            // applies.
            if (this.Conditions != null && this.Conditions.Count == 0)
            {
                // Shortcut if we don't have any conditions defined
                return false;
            }

            switch (this.LogicType)
            {
                // Stops at the first child that does not apply; true only when every child
                // applies.
                case GroupType.AND:
                    foreach (var c in this.Conditions)
                    {
                        if (!c.ShouldApply(meta))
                        {
                            return false;
                        }
                    }

                    return true;

                // Any unknown logic value is treated as OR, returning true at the first child that
                // applies.
                case GroupType.OR:
                default:
                    foreach (var c in this.Conditions)
                    {
                        if (c.ShouldApply(meta))
                        {
                            return true;
                        }
                    }

                    return false;
            }
        }
    }
}
