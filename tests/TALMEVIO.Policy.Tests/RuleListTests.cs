using TALMEVIO.Policy.Rules;
using TALMEVIO.Policy.Rules.Actions;
using TALMEVIO.Policy.Rules.Conditions;
using TALMEVIO.Policy.Services;

namespace TALMEVIO.Policy.Tests;

public class RuleListTests
{
    private static JobMetadata Job() => new()
    {
        UserName = "alice",
        PrinterName = "Floor2-Color",
        Document = "Quarterly Report.xlsx",
        Pages = 12,
        IsColor = true,
        TimeOfDay = 10 * 3600,
        DayOfWeek = DayOfWeekFlag.MONDAY,
    };

    [Fact]
    public void ApplyMergesActionsOfMatchingRules()
    {
        var colorReports = new Rule
        {
            Alias = "ColorReports",
            Conditions =
            {
                new UserCondition(StringOperator.IS, "ALICE"),
                new PrinterNameCondition(StringOperator.CONTAINS, "color"),
                new PagesCondition(IntegerOperator.GREATER_THAN, 10),
                new TimeOfDayCondition(TimeOperator.ON_OR_AFTER, 9 * 3600),
                new DayOfWeekCondition(DayOfWeekOperator.IS, DayOfWeekFlag.MONDAY | DayOfWeekFlag.FRIDAY),
                new IsColorCondition(true),
                new DocumentCondition(StringOperator.ENDS_WITH, ".xlsx"),
            },
            Actions = { ForceDuplex = new RuleAction(true, false), ForceMonochrome = new RuleAction(true, true) },
        };
        // Matches, but only repeats an action that is already forced, so it is not kept.
        var bigJobs = new Rule
        {
            Alias = "BigJobs",
            Conditions = { new PagesCondition(IntegerOperator.GREATER_THAN_OR_EQUAL_TO, 5) },
            Actions = { ForceDuplex = new RuleAction(true, true) },
        };
        var night = new Rule
        {
            Alias = "Night",
            LogicType = ConditionGroup.GroupType.OR,
            Conditions =
            {
                new TimeOfDayCondition(TimeOperator.ON_OR_BEFORE, 6 * 3600),
                new DayOfWeekCondition(DayOfWeekOperator.IS, DayOfWeekFlag.SATURDAY | DayOfWeekFlag.SUNDAY),
            },
            Actions = { DoNotPrint = new RuleAction(true, false) },
        };

        var applied = new RuleList([colorReports, bigJobs, night]).Apply(Job());

        Assert.Equal(["ColorReports"], applied.Rules.Select(r => r.Alias));
        Assert.Equal(7, applied.RuleMatchedConditions.Single().MatchedConditions.Count);
        Assert.True(applied.Actions.ForceDuplex.IsForced());
        Assert.True(applied.Actions.ForceMonochrome.Enabled && applied.Actions.ForceMonochrome.AllowOverride);
        Assert.False(applied.Actions.DoNotPrint.Enabled);
        Assert.Equal("ForceDuplex,ForceMonochrome", applied.Actions.GetEnabledActionsAsString());
        // The display names come from the embedded Strings resource.
        Assert.Equal("User Is ALICE", colorReports.Conditions[0].ToString());
        Assert.Equal("Day of Week Is Monday, Friday", colorReports.Conditions[4].ToString());
    }

    [Fact]
    public void NonMatchingRuleLeavesJobUnchanged()
    {
        var rule = new Rule
        {
            Alias = "Other printer",
            Conditions = { new PrinterNameCondition(StringOperator.IS, "Floor3-Mono") },
            Actions = { ForceDuplex = new RuleAction(true, false), ForceMonochrome = new RuleAction(true, false) },
        };

        var applied = new RuleList([rule]).Apply(Job());

        Assert.Empty(applied.Rules);
        Assert.False(applied.Actions.IsActionRequired);
    }

    [Theory]
    [InlineData(5, 2, false, 10)]
    [InlineData(5, 2, true, 6)]
    [InlineData(4, 3, true, 6)]
    public void GetTotalPages(int pages, int copies, bool duplex, int expected)
    {
        Assert.Equal(expected, PrintCalculator.GetTotalPages(pages, copies, duplex));
    }
}
