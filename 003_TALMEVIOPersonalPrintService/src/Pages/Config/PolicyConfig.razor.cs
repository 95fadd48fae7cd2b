/*
 * Renders the policy settings panel as a Blazor component: one master checkbox turns policy
 * enforcement on or off, and two dependent checkboxes control loading definitions at startup and
 * cost calculations. Each checkbox reads its state from Model.Policy and writes user changes back
 * to the same property through a two-way binder. When the master value is false, the dependent
 * inputs are disabled and their labels are styled as inactive. The next render then reflects the
 * change. All visible text goes through the injected localizer.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.Extensions.Localization;
using System;

namespace TALMEVIO.PersonalPrint.Service.Pages.Config;

public class PolicyConfig : ComponentBase
{
    [Inject]
    IStringLocalizer<ConfigLocalization> L { get; set; }

    [Parameter]
    public ConfigModel Model { get; set; }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        // These two classes are computed once per render and shared by both dependent rows. For
        // example, when IsEnabled is false, the labels lose "selectable clickable" and the spans
        // gain "disabled".
        string enabledLabelClass = Model.Policy.IsEnabled ? "selectable clickable" : "";
        string disabledSpanClass = !Model.Policy.IsEnabled ? "disabled" : "";

        // The integer sequence numbers tie each frame to a fixed source position for render-tree
        // diffing. They must stay constant, and they increase through the method.
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "flex-grow-1 flex-shrink-1 d-flex flex-column mt-3");

        // Policy enforcement switch
        builder.OpenElement(2, "div");
        builder.AddAttribute(3, "id", "enable-policy");
        builder.AddAttribute(4, "class", "mr-auto");
        builder.AddAttribute(5, "title", (string)L["Enables policy enforcement for printers that support policy."]);
        builder.OpenElement(6, "label");
        builder.AddAttribute(7, "class", "selectable clickable px-2 py-1 my-0 mr-auto d-flex flex-row align-items-center");
        builder.OpenElement(8, "input");
        builder.AddAttribute(9, "type", "checkbox");
        builder.AddAttribute(10, "checked", BindConverter.FormatValue(Model.Policy.IsEnabled, culture: null));
        // The binder converts the checkbox value to bool and assigns it to IsEnabled. Because the
        // component is the event receiver, the change triggers a re-render, which recomputes the
        // classes and disabled states of the dependent rows.
        builder.AddAttribute(11, "onchange", EventCallback.Factory.CreateBinder(this,
            new Action<bool>(value => Model.Policy.IsEnabled = value), Model.Policy.IsEnabled, culture: null));
        // This marks "checked" as the attribute the onchange handler updates. The renderer then
        // keeps the DOM's checked value in step with the model after the event.
        builder.SetUpdatesAttributeName("checked");
        builder.CloseElement();
        builder.AddMarkupContent(12, "\n        ");
        builder.OpenElement(13, "span");
        builder.AddAttribute(14, "class", "ml-2");
        builder.AddContent(15, (string)L["Enable policy enforcement"]);
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();
        builder.AddMarkupContent(16, "\n\n");

        builder.OpenElement(17, "div");
        builder.AddAttribute(18, "class", "d-flex flex-column ml-3");

        // Load at startup
        builder.OpenElement(19, "div");
        builder.AddAttribute(20, "id", "startup-policy");
        builder.AddAttribute(21, "class", "mt-2 mr-auto");
        builder.AddAttribute(22, "title", (string)L["Forces the latest policy definitions to be loaded immediately at system-level service startup."]);
        builder.OpenElement(23, "label");
        builder.AddAttribute(24, "class", "px-2 py-1 my-0 mr-auto d-flex flex-row align-items-center " + enabledLabelClass);
        builder.OpenElement(25, "input");
        builder.AddAttribute(26, "type", "checkbox");
        // Blazor omits a boolean attribute whose value is false. So this input is enabled exactly
        // when enforcement is on, although LoadAtStartup keeps its stored value either way.
        builder.AddAttribute(27, "disabled", !Model.Policy.IsEnabled);
        builder.AddAttribute(28, "checked", BindConverter.FormatValue(Model.Policy.LoadAtStartup, culture: null));
        builder.AddAttribute(29, "onchange", EventCallback.Factory.CreateBinder(this,
            new Action<bool>(value => Model.Policy.LoadAtStartup = value), Model.Policy.LoadAtStartup, culture: null));
        builder.SetUpdatesAttributeName("checked");
        builder.CloseElement();
        builder.AddMarkupContent(30, "\n            ");
        builder.OpenElement(31, "span");
        builder.AddAttribute(32, "class", "ml-2 " + disabledSpanClass);
        builder.AddContent(33, (string)L["Load policy definitions at service start-up"]);
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();
        builder.AddMarkupContent(34, "\n\n    ");

        // Cost calculations
        builder.OpenElement(35, "div");
        builder.AddAttribute(36, "id", "cost-mode-policy");
        builder.AddAttribute(37, "class", "mt-2 mr-auto");
        builder.AddAttribute(38, "title", (string)L["Enables policy cost calculations for display in the policy opt-out dialog."]);
        builder.OpenElement(39, "label");
        builder.AddAttribute(40, "class", "px-2 py-1 my-0 mr-auto d-flex flex-row align-items-center " + enabledLabelClass);
        builder.OpenElement(41, "input");
        builder.AddAttribute(42, "type", "checkbox");
        // Like the startup option, cost calculations can only be toggled while enforcement is
        // enabled.
        builder.AddAttribute(43, "disabled", !Model.Policy.IsEnabled);
        builder.AddAttribute(44, "checked", BindConverter.FormatValue(Model.Policy.IsCostModelEnabled, culture: null));
        builder.AddAttribute(45, "onchange", EventCallback.Factory.CreateBinder(this,
            new Action<bool>(value => Model.Policy.IsCostModelEnabled = value), Model.Policy.IsCostModelEnabled, culture: null));
        builder.SetUpdatesAttributeName("checked");
        builder.CloseElement();
        builder.AddMarkupContent(46, "\n            ");
        builder.OpenElement(47, "span");
        builder.AddAttribute(48, "class", "ml-2 " + disabledSpanClass);
        builder.AddContent(49, (string)L["Enable policy cost calculations"]);
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();

        // This closes the inner column opened for the dependent options. The next line closes the
        // outer container opened first.
        builder.CloseElement();
        builder.CloseElement();
    }
}
