// Stand-in for the Syncfusion.EJ2.Blazor package, which no NuGet registry here serves (its
// successor needs a paid licence key): only the members that this app calls, written from them.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Net.Http;
using System.Net.Http.Json;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.Extensions.DependencyInjection;
using Syncfusion.EJ2.Blazor.Data;
using Syncfusion.EJ2.Blazor.Grids;

namespace Syncfusion.EJ2.Blazor
{
    public enum Adaptors { UrlAdaptor }

    public static class ServiceCollectionExtensions
    {
        // The HttpClient that the grid posts its page requests with.
        public static IServiceCollection AddSyncfusionBlazor(this IServiceCollection services)
        {
            return services.AddScoped(_ => new HttpClient());
        }
    }
}

namespace Syncfusion.EJ2.Blazor._Internal
{
    public static class Service
    {
    }
}

namespace Syncfusion.EJ2.Blazor.Data
{
    public class EjsDataManager : ComponentBase
    {
        [CascadingParameter] private GridParts Grid { get; set; }
        [Parameter] public string Url { get; set; }
        [Parameter] public Adaptors Adaptor { get; set; }

        protected override void OnInitialized()
        {
            Grid.DataManager = this;
        }
    }

    public class PageRequest
    {
        public int Skip { get; set; }
        public int Take { get; set; }
    }
}

namespace Syncfusion.EJ2.Blazor.Buttons
{
    public class EjsButton : ComponentBase
    {
        [Parameter] public string CssClass { get; set; }
        [Parameter] public RenderFragment ChildContent { get; set; }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "button");
            builder.AddAttribute(1, "class", "e-btn " + CssClass);
            builder.AddContent(2, ChildContent);
            builder.CloseElement();
        }
    }
}

namespace Syncfusion.EJ2.Blazor.Grids
{
    public enum ColumnType { Date }

    public enum TextAlign { Left, Right }

    // What a grid's children register with: the grid cascades itself under this type.
    public abstract class GridParts : ComponentBase
    {
        internal EjsDataManager DataManager;
        internal GridPageSettings PageSettings;
        internal List<GridColumn> Columns = new List<GridColumn>();
    }

    public class EjsGrid<TValue> : GridParts
    {
        [Inject] private HttpClient Http { get; set; }
        [Inject] private NavigationManager Navigation { get; set; }
        [Parameter] public object ModelType { get; set; }
        [Parameter] public bool AllowPaging { get; set; }
        [Parameter] public RenderFragment ChildContent { get; set; }

        private List<TValue> rows = new List<TValue>();
        private int count, page = 1, size;

        private class PageData
        {
            public List<TValue> Result { get; set; }
            public int Count { get; set; }
        }

        protected override async Task OnInitializedAsync()
        {
            // Lets the first render run, so that the children have registered before the load.
            await Task.Yield();
            size = AllowPaging ? PageSettings.PageSize : int.MaxValue;
            await Load(1);
        }

        private async Task Load(int to)
        {
            // This stub posts only Skip and Take, whereas Syncfusion's UrlAdaptor also sends
            // sorting, filtering and a requiresCounts flag in its request.
            var request = new PageRequest { Skip = (to - 1) * size, Take = size };
            var response = await Http.PostAsJsonAsync(Navigation.ToAbsoluteUri(DataManager.Url), request);
            var data = await response.EnsureSuccessStatusCode().Content.ReadFromJsonAsync<PageData>();
            rows = data.Result;
            count = data.Count;
            page = to;
        }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<CascadingValue<GridParts>>(0);
            builder.AddAttribute(1, "Value", (GridParts)this);
            builder.AddAttribute(2, "IsFixed", true);
            builder.AddAttribute(3, "ChildContent", ChildContent);
            builder.CloseComponent();

            builder.OpenElement(4, "table");
            builder.AddAttribute(5, "class", "e-grid");
            builder.OpenElement(6, "tr");
            foreach (var column in Columns)
            {
                builder.OpenElement(7, "th");
                builder.AddAttribute(8, "style", column.Style);
                builder.AddContent(9, column.HeaderText ?? column.Field);
                builder.CloseElement();
            }
            builder.CloseElement();
            foreach (var row in rows)
            {
                builder.OpenElement(10, "tr");
                foreach (var column in Columns)
                {
                    builder.OpenElement(11, "td");
                    builder.AddAttribute(12, "style", column.Style);
                    if (column.Template != null)
                    {
                        builder.AddContent(13, column.Template(row));
                    }
                    else
                    {
                        var value = typeof(TValue).GetProperty(column.Field).GetValue(row);
                        // Of all Format values, this stub applies only yMd, and only to a
                        // DateTime, which it writes as the server's short date. Syncfusion's grid
                        // also applies number formats such as C2 and other date formats.
                        builder.AddContent(14, value is DateTime date && column.Format == "yMd" ? date.ToShortDateString() : value);
                    }
                    builder.CloseElement();
                }
                builder.CloseElement();
            }
            builder.CloseElement();

            // size is 0 until the first load, when the children have registered.
            if (AllowPaging && size > 0)
            {
                var pages = Math.Max(1, (count + size - 1) / size);
                builder.OpenElement(20, "div");
                builder.AddAttribute(21, "class", "e-pager");
                PagerButton(builder, 22, "Previous", page > 1, page - 1);
                PagerButton(builder, 26, "Next", page < pages, page + 1);
                builder.AddContent(30, $"Page {page} of {pages} ({count} items)");
                if (PageSettings.PageSizes is IEnumerable sizes)
                {
                    builder.OpenElement(31, "select");
                    builder.AddAttribute(32, "onchange", EventCallback.Factory.Create<ChangeEventArgs>(this, e =>
                    {
                        size = int.Parse((string)e.Value);
                        return Load(1);
                    }));
                    foreach (var option in sizes)
                    {
                        builder.OpenElement(33, "option");
                        builder.AddAttribute(34, "selected", option.ToString() == size.ToString());
                        builder.AddContent(35, option);
                        builder.CloseElement();
                    }
                    builder.CloseElement();
                }
                builder.CloseElement();
            }
        }

        private void PagerButton(RenderTreeBuilder builder, int sequence, string text, bool enabled, int to)
        {
            builder.OpenElement(sequence, "button");
            builder.AddAttribute(sequence + 1, "disabled", !enabled);
            builder.AddAttribute(sequence + 2, "onclick", EventCallback.Factory.Create(this, () => Load(to)));
            builder.AddContent(sequence + 3, text);
            builder.CloseElement();
        }
    }

    public class GridPageSettings : ComponentBase
    {
        [CascadingParameter] private GridParts Grid { get; set; }
        [Parameter] public int PageSize { get; set; } = 12;
        [Parameter] public object PageSizes { get; set; }

        protected override void OnInitialized()
        {
            Grid.PageSettings = this;
        }
    }

    public class GridColumns : ComponentBase
    {
        [Parameter] public RenderFragment ChildContent { get; set; }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.AddContent(0, ChildContent);
        }
    }

    public class GridColumn : ComponentBase
    {
        [CascadingParameter] private GridParts Grid { get; set; }
        [Parameter] public string Field { get; set; }
        [Parameter] public string HeaderText { get; set; }
        [Parameter] public string Width { get; set; }
        [Parameter] public string Format { get; set; }
        [Parameter] public ColumnType Type { get; set; }
        [Parameter] public TextAlign TextAlign { get; set; }
        [Parameter] public RenderFragment<object> Template { get; set; }

        internal string Style => (Width == null ? "" : $"width:{Width}px;") + (TextAlign == TextAlign.Right ? "text-align:right" : "");

        protected override void OnInitialized()
        {
            Grid.Columns.Add(this);
        }
    }
}

// Named by the app's using directives only.
namespace Syncfusion.EJ2.Blazor.Charts { }
namespace Syncfusion.EJ2.Blazor.Charts.TechnicalIndicators { }
namespace Syncfusion.EJ2.Blazor.CircularGauge { }
namespace Syncfusion.EJ2.Blazor.DropDowns { }
namespace Syncfusion.EJ2.Blazor.Inputs { }
namespace Syncfusion.EJ2.Blazor.Kanban { }
namespace Syncfusion.EJ2.Blazor.Layouts { }
namespace Syncfusion.EJ2.Blazor.LinearGauge { }
namespace Syncfusion.EJ2.Blazor.Navigations { }
namespace Syncfusion.EJ2.Blazor.Notifications { }
namespace Syncfusion.EJ2.Blazor.RadialGauge { }
namespace Syncfusion.EJ2.Blazor.Schedule { }
namespace Syncfusion.EJ2.Blazor.Splitter { }
namespace Syncfusion.EJ2.Blazor.Treemap { }
