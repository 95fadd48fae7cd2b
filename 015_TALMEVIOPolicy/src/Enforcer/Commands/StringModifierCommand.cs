/*
 * Base for commands that take a text and return an edited form of it.
 */
using System;using System.Collections.Generic;
namespace TALMEVIO.Policy.Enforcer.Commands
{
    public abstract class StringModifierCommand : BaseCommand
    {
        public abstract string Apply(string original_);
    }
}
