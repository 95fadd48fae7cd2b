/*
 * Layout that renders the routed page body alone, with no surrounding markup.
 */
using Microsoft.AspNetCore.Components;


namespace TALMEVIO.PersonalPrint.Service.Shared;


public class AnonymousLayout : LayoutComponentBase
{
    protected override void BuildRenderTree(Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder)
    {
        __builder.AddContent(0, Body);
    }
}
