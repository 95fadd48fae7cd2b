/*
 * Base for policy commands. It holds the PDL and optional include and exclude condition groups,
 * decides from a job's metadata whether the command applies, and deep-copies itself. Clone asks
 * the overridable CloneCommand for the right derived instance, then attaches copies of the
 * condition groups to it. Prepare and LogCommandEnforcement do nothing here.
 */
using System;
using System.Collections.Generic;

using TALMEVIO.Logging;
using TALMEVIO.PDL;

using TALMEVIO.Policy.Enforcer.Commands.Conditions;


namespace TALMEVIO.Policy.Enforcer.Commands
{
    public class BaseCommand : ICloneable
    {
        #region Properties
        [System.Xml.Serialization.XmlIgnore]
        public PDLType PDL { get; set; }

        /* For potential use to relax certain commands */
        [System.Xml.Serialization.XmlElement("Include")]
        public CommandConditionGroup IncludeConditions { get; set; } = null;

        [System.Xml.Serialization.XmlElement("Exclude")]
        public CommandConditionGroup ExcludeConditions { get; set; } = null;
        #endregion

        #region Base methods
        public BaseCommand()
        {

        }

        public virtual void Prepare(Dictionary<string, EscapeSequence> escapes_)
        {
        }
        public virtual void LogCommandEnforcement()
        {
        }
        #endregion

        #region ICloneable
        public virtual object Clone()
        {
            // Without an override in the subclass, this yields a plain BaseCommand.
            BaseCommand clone = CloneCommand();

            if (IncludeConditions != null)
            {
                clone.IncludeConditions = IncludeConditions.Clone() as CommandConditionGroup;
            }
            if (ExcludeConditions != null)
            {
                clone.ExcludeConditions = ExcludeConditions.Clone() as CommandConditionGroup;
            }

            return clone;
        }
        protected virtual BaseCommand CloneCommand()
        {
            return new BaseCommand();
        }
        #endregion

        #region Common command helper methods
        /// <summary>
        /// Null metadata never applies. A missing or empty include group matches every job. A
        /// non-empty exclude group that matches then vetoes the command: for example, include
        /// matches and exclude matches, so the result is false.
        /// </summary>
        public bool ShouldApply(IJobMetadata meta)
        {
            if (meta == null)
            {
                return false;
            }

            bool apply = false;

            // Match everything
            if (IncludeConditions == null || !IncludeConditions.HasConditions())
            {
                apply = true;
            }
            else
            {
                apply = IncludeConditions.ShouldApply(meta);
            }

            // The exclude group is consulted only once inclusion has passed.
            if (apply && ExcludeConditions != null && ExcludeConditions.HasConditions() &&
                ExcludeConditions.ShouldApply(meta))
            {
                apply = false;
            }

            return apply;
        }
        #endregion
    }
}
