/*
 * Base for cloneable conditions deciding from job metadata whether a command applies.
 */
using System;

namespace TALMEVIO.Policy.Enforcer.Commands.Conditions
{
    public abstract class CommandCondition : ICloneable
    {
        public abstract object Clone();

        public abstract bool ShouldApply(IJobMetadata meta);
    }
}
