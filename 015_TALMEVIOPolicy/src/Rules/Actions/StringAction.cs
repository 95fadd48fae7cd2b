namespace TALMEVIO.Policy.Rules.Actions
{
  /// <summary>
  /// Class representing an intent to perform a string-based action on a job.
  /// </summary>
  public class StringAction : RuleAction
  {
    /// <summary>
    /// Gets the string value for this action.
    /// </summary>
    public string Value { get; set; }

    /// <summary>
    /// Initializes a new instance in the default state.
    /// </summary>
    public StringAction()
    {
      Enabled = false;
      Value = string.Empty;
      AllowOverride = false;
    }

    /// <summary>
    /// Initializes a new instance of this class with the provided value. 
    /// Enabled will be set to false if the given value is empty, true otherwise.
    /// </summary>
    /// <param name="value_">The string-based value that this action will represent.</param>
    public StringAction(string value_, bool allowOverride_)
    {
      // A null or empty value leaves the action disabled, so empty text can never be enforced.
      Enabled = !string.IsNullOrEmpty(value_);
      Value = value_;
      AllowOverride = allowOverride_;
    }

    /// <summary>
    /// Enables this action based on the settings of the given RuleAction instance, with
    /// preference being given to this instance in the event of a conflict. 
    /// 
    /// The state will be modified if one of the following conditions are met:
    ///  - This action is not yet enabled and the action_ instance is enabled.
    ///     In this case, this action will mimic the enabled and override state
    ///     of the given action.
    ///  - This action is overridable, and the given action instance is enabled and not overridable.
    ///     In this case, this action will become forced to conform to the policy decision.
    ///  
    /// In all cases concerning a StringAction, the given action will always overwrite this instance's
    /// Value member.
    /// </summary>
    /// <param name="action_">The RuleAction instance that the policy wishes to apply to this action.</param>
    /// <returns>True if this action was modified, false otherwise.</returns>
    public override bool AggregateWith(RuleAction action_)
    {
      bool wasModified = false;
      if (Enabled == false && action_.Enabled == true)
      {
        // Easy case
        Enabled = true;
        // A non-string action can enable this one, but the existing Value is kept.
        if (action_ is StringAction)
        {
          Value = ((StringAction)action_).Value;
        }
        AllowOverride = action_.AllowOverride;
        wasModified = true;
      }
      else if (action_.Enabled == true)
      {
        // Overridable -> Forced
        if (AllowOverride == true && action_.AllowOverride == false)
        {
          AllowOverride = false;
          if (action_ is StringAction)
          {
            Value = ((StringAction)action_).Value;
          }
        }
        wasModified = true;
      }
      return wasModified;
    }
  }
}
