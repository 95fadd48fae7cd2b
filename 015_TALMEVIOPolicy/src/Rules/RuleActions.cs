/*
 * Holds the six job actions a rule can request and merges them across rules. Each action lives
 * both in a named field and in a fixed slot of an internal list, which the aggregate queries scan,
 * and the setters keep the two in step. Apply folds a matching rule's actions into this set and
 * records which rule last changed each one. ApplyUserOverrides later lets a user replace the
 * actions marked as overridable.
 */
using TALMEVIO.Logging;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;

namespace TALMEVIO.Policy.Rules
{
	public class RuleActions
	{
		/// <summary>
		/// Slot order is fixed by the constructor, DoNotPrint at 0 through JobStamp at 5, and each
		/// setter writes its own slot by index, so reordering either side desynchronizes the list
		/// from the properties.
		/// </summary>
		private List<Actions.RuleAction> _actionList;

		#region Actions

		private Actions.RuleAction _doNotPrint = new Actions.RuleAction { Name = "DoNotPrint" };
		public Actions.RuleAction DoNotPrint
		{
			get { return _doNotPrint; }
			// Null assignments are ignored, keeping the current action; a non-null value is
			// renamed to its canonical name before it replaces both the field and its list slot.
			set
			{
				if (value != null)
				{
					value.Name = "DoNotPrint";
					_doNotPrint = value;
					_actionList[0] = value;
				}
			}
		}

		private Actions.StringAction _divert = new Actions.StringAction { Name = "Divert" };
		public Actions.StringAction Divert
		{
			get { return _divert; }
			set
			{
				if (value != null)
				{
					value.Name = "Divert";
					_divert = value;
					_actionList[1] = value;
				}
			}
		}

		private Actions.RuleAction _forceDuplex = new Actions.RuleAction { Name = "ForceDuplex" };
		public Actions.RuleAction ForceDuplex
		{
			get { return _forceDuplex; }
			set
			{
				if (value != null)
				{
					value.Name = "ForceDuplex";
					_forceDuplex = value;
					_actionList[2] = value;
				}
			}
		}

		private Actions.RuleAction _forceMonochrome = new Actions.RuleAction { Name = "ForceMonochrome" };
		public Actions.RuleAction ForceMonochrome
		{
			get { return _forceMonochrome; }
			set
			{
				if (value != null)
				{
					value.Name = "ForceMonochrome";
					_forceMonochrome = value;
					_actionList[3] = value;
				}
			}
		}

		private Actions.RuleAction _forceEconomode = new Actions.RuleAction { Name = "ForceEconomode" };
		public Actions.RuleAction ForceEconomode
		{
			get { return _forceEconomode; }
			set
			{
				if (value != null)
				{
					value.Name = "ForceEconomode";
					_forceEconomode = value;
					_actionList[4] = value;
				}
			}
		}

		private Actions.StringAction _jobStamp = new Actions.StringAction { Name = "JobStamp" };
		public Actions.StringAction JobStamp
		{
			get { return _jobStamp; }
			set
			{
				if (value != null)
				{
					value.Name = "JobStamp";
					_jobStamp = value;
					_actionList[5] = value;
				}
			}
		}

		/// <summary>
		/// The field initializers have already run here, so the list is built from the default
		/// action objects; every setter needs this list to exist first.
		/// </summary>
		public RuleActions()
		{
			_actionList = new List<Actions.RuleAction>
			{
				DoNotPrint, Divert, ForceDuplex, ForceMonochrome, ForceEconomode, JobStamp
			};
		}
		#endregion

		public bool IsActionRequired
		{
			get { return _actionList.Any(p => p.Enabled); }
		}

		public bool IsOverrideAllowed
		{
			get { return _actionList.Any(p => p.AllowOverride); }
		}

		/// <summary>
		/// Only the four actions that alter job content count; DoNotPrint and Divert alone do not
		/// require a data change.
		/// </summary>
		public bool IsDataChangeRequired
		{
			get { return ForceDuplex.Enabled || ForceMonochrome.Enabled || ForceEconomode.Enabled || JobStamp.Enabled; }
		}

		/// <summary>
		/// For each action in turn, merges the rule's matching action into this one via
		/// AggregateWith. When that reports a change, the rule's alias and description become the
		/// action's source, so a later rule that changes the action takes over attribution. Returns
		/// true when at least one action changed.
		/// </summary>
		public bool Apply(Rule policy_)
		{
			var somethingImportant = false;

			if (DoNotPrint.AggregateWith(policy_.Actions.DoNotPrint))
			{
				DoNotPrint.SourceRule = policy_.Alias;
				DoNotPrint.SourceRuleDescription = policy_.Description;
				somethingImportant = true;
			}

			if (Divert.AggregateWith(policy_.Actions.Divert))
			{
				Divert.SourceRule = policy_.Alias;
				Divert.SourceRuleDescription = policy_.Description;
				somethingImportant = true;
			}

			if (ForceDuplex.AggregateWith(policy_.Actions.ForceDuplex))
			{
				ForceDuplex.SourceRule = policy_.Alias;
				ForceDuplex.SourceRuleDescription = policy_.Description;
				somethingImportant = true;
			}

			if (ForceMonochrome.AggregateWith(policy_.Actions.ForceMonochrome))
			{
				ForceMonochrome.SourceRule = policy_.Alias;
				ForceMonochrome.SourceRuleDescription = policy_.Description;
				somethingImportant = true;
			}

			if (ForceEconomode.AggregateWith(policy_.Actions.ForceEconomode))
			{
				ForceEconomode.SourceRule = policy_.Alias;
				ForceEconomode.SourceRuleDescription = policy_.Description;
				somethingImportant = true;
			}

			if (JobStamp.AggregateWith(policy_.Actions.JobStamp))
			{
				JobStamp.SourceRule = policy_.Alias;
				JobStamp.SourceRuleDescription = policy_.Description;
				somethingImportant = true;
			}

			return somethingImportant;
		}

		public IEnumerable<Actions.RuleAction> GetEnabledActions()
		{
			// Deferred LINQ query: it reflects Enabled values at the time it is enumerated, not
			// when it is called.
			return _actionList.Where(p => p.Enabled);
		}

		public string GetEnabledActionsAsString()
		{
			// Comma-separated names with no spaces, such as DoNotPrint,JobStamp; an empty string
			// when nothing is enabled.
			return string.Join(",", GetEnabledActions().Select(p => p.Name));
		}

		/// <summary>
		/// Only actions flagged AllowOverride take the user's Enabled setting, plus Value for the
		/// two string actions; the flag is then cleared, so a second call leaves them unchanged.
		/// </summary>
		public void ApplyUserOverrides(RuleActions overrides_)
		{
			if (DoNotPrint.AllowOverride)
			{
				DoNotPrint.Enabled = overrides_.DoNotPrint.Enabled;
				DoNotPrint.AllowOverride = false;
			}
			if (Divert.AllowOverride)
			{
				Divert.Enabled = overrides_.Divert.Enabled;
				Divert.Value = overrides_.Divert.Value;
				Divert.AllowOverride = false;
			}
			if (ForceDuplex.AllowOverride)
			{
				ForceDuplex.Enabled = overrides_.ForceDuplex.Enabled;
				ForceDuplex.AllowOverride = false;
			}
			if (ForceMonochrome.AllowOverride)
			{
				ForceMonochrome.Enabled = overrides_.ForceMonochrome.Enabled;
				ForceMonochrome.AllowOverride = false;
			}
			if (ForceEconomode.AllowOverride)
			{
				ForceEconomode.Enabled = overrides_.ForceEconomode.Enabled;
				ForceEconomode.AllowOverride = false;
			}
			if (JobStamp.AllowOverride)
			{
				JobStamp.Enabled = overrides_.JobStamp.Enabled;
				JobStamp.Value = overrides_.JobStamp.Value;
				JobStamp.AllowOverride = false;
			}
		}
	}
}
