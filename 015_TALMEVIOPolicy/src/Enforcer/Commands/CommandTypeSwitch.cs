/*
 * Dispatches a command to the action registered for its exact runtime type. Case wraps each typed
 * action in a cast from BaseCommand and returns the switch so calls can be chained.
 */
using System;
using System.Collections.Generic;

namespace TALMEVIO.Policy.Enforcer.Commands
{
    public class CommandTypeSwitch
    {
        #region Properties
        private Dictionary<Type, Action<BaseCommand>> _typeMap = new Dictionary<Type, Action<BaseCommand>>();
        #endregion

        #region Command Configuration/Management
        public CommandTypeSwitch Case<T>(Action<T> action_) where T : BaseCommand
        {
            // Dictionary.Add throws if a second Case registers the same type.
            _typeMap.Add(typeof(T), (BaseCommand x) => {
                action_((T)x);
            });

            return this;
        }
        #endregion

        #region Run-time evaluation
        public void Switch(BaseCommand cmd_)
        {
            if (cmd_ == null)
            {
                return;
            }

            Action<BaseCommand> cmdXLation = null;
            // Lookup uses the exact type, so a subclass of a registered type runs nothing.
            if (_typeMap.TryGetValue(cmd_.GetType(), out cmdXLation) && cmdXLation != null)
            {
                cmdXLation(cmd_);
            }
        }
        #endregion
    }
}
