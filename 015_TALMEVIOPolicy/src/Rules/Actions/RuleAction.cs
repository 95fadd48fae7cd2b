namespace TALMEVIO.Policy.Rules.Actions
{
  /// <summary>
  /// Base class for representing rule action outcomes.
  /// </summary>
  public class RuleAction
  {
    //////////////////////////////////////
    /// Public instance member methods ///
    //////////////////////////////////////

    /// <summary>
    /// Gets or sets the name of this action.
    /// </summary>
    public string Name { get; set; } = null;

    /// <summary>
    /// Gets or sets whether this action is enabled.
    /// </summary>
    public bool Enabled { get; set; }

    /// <summary>
    /// Gets or sets whether this action can be overridden by another rule.
    /// </summary>
    public bool AllowOverride { get; set; }

    /// <summary>
    /// Gets the name of the policy rule that resulted in this action.
    /// </summary>
    public string SourceRule { get; set; }

    /// <summary>
    /// Gets a human-readable description of the policy rule that resulted in this action.
    /// </summary>
    public string SourceRuleDescription { get; set; }

    /// <summary>
    /// Initializes a new instance in the default state.
    /// </summary>
    public RuleAction()
    {
      // A new action is disabled and overridable-off until a rule enables it.
      Enabled = false;
      AllowOverride = false;
    }

    /// <summary>
    /// Initializes a new instance with the provided parameters.
    /// </summary>
    public RuleAction(bool enabled_, bool allowOverride_)
    {
      Enabled = enabled_;
      AllowOverride = allowOverride_;
    }

    /// <summary>
    /// Returns whether this action has been enabled and cannot be overridden by another rule.
    /// </summary>
    /// <returns>True if the action is enabled and not overridable, false otherwise.</returns>
    public bool IsForced()
    {
      // Forced means a later rule cannot relax or replace this action.
      return Enabled && !AllowOverride;
    }

    /// <summary>
    /// Enables this RuleAction based on the settings of the given RuleAction instance, with
    /// preference being given to this instance in the event of a conflict. 
    /// 
    /// The state will be modified if one of the following conditions are met:
    ///  - This action is not yet enabled and the action_ instance is enabled.
    ///     In this case, this action will mimic the enabled and override state
    ///     of the given action.
    ///  - This action is overridable, and the given action instance is enabled and not overridable.
    ///     In this case, this action will become forced to conform to the policy decision.
    /// </summary>
    /// <param name="action_">The RuleAction instance that the policy wishes to apply to this action.</param>
    /// <returns>True if this action was modified, false otherwise.</returns>
    public virtual bool AggregateWith(RuleAction action_)
    {
      bool wasModified = false;
      // First enabling rule wins and copies its override setting.
      if (Enabled == false && action_.Enabled == true)
      {
        // This is the easy case
        Enabled = true;
        AllowOverride = action_.AllowOverride;
        wasModified = true;
      }
      else if (action_.Enabled == true)
      {
        // Overridable -> Forced
        if (AllowOverride == true && action_.AllowOverride == false)
        {
          AllowOverride = false;
          wasModified = true;
        }
      }
      // False when the incoming action is disabled or brings no change.
      return wasModified;
    }
  }
}
