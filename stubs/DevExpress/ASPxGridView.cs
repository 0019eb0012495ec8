// Stand-in for DevExpress ASPxGridView (commercial, not served): a GridView with a filter row and a
// custom callback that the page raises from its own script.
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace DevExpress.Web.ASPxGridView
{
    public class ASPxGridViewCustomCallbackEventArgs : EventArgs
    {
        public ASPxGridViewCustomCallbackEventArgs(string parameters) { Parameters = parameters; }
        public string Parameters { get; private set; }
    }

    public delegate void ASPxGridViewCustomCallbackEventHandler(object sender, ASPxGridViewCustomCallbackEventArgs e);

    public class ASPxGridViewSettings
    {
        readonly StateBag state;
        internal ASPxGridViewSettings(StateBag state) { this.state = state; }
        public bool ShowFilterRow
        {
            get { return state["ShowFilterRow"] as bool? ?? false; }
            set { state["ShowFilterRow"] = value; }
        }
    }

    public class ASPxGridView : GridView
    {
        ASPxGridViewSettings settings;

        public event ASPxGridViewCustomCallbackEventHandler CustomCallback;

        [PersistenceMode(PersistenceMode.InnerProperty), DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public ASPxGridViewSettings Settings
        {
            get { return settings ?? (settings = new ASPxGridViewSettings(ViewState)); }
        }

        /// <summary>A DataView RowFilter; "" shows every row and empties the filter row.</summary>
        public string FilterExpression
        {
            // The value is kept as a DataView RowFilter string, whereas DevExpress reads
            // FilterExpression in its own criteria syntax, so an expression written for one may
            // not parse in the other.
            get { return ViewState["FilterExpression"] as string ?? ""; }
            set
            {
                ViewState["FilterExpression"] = value;
                if (string.IsNullOrEmpty(value)) ViewState["Filters"] = null;
                Rebind();
            }
        }

        Dictionary<string, string> Filters
        {
            get { return ViewState["Filters"] as Dictionary<string, string> ?? new Dictionary<string, string>(); }
        }

        void Rebind()
        {
            if (!string.IsNullOrEmpty(DataSourceID)) RequiresDataBinding = true;
            else if (DataSource != null && Initialized) DataBind();
        }

        /// <summary>What the user typed in the filter row becomes the FilterExpression.</summary>
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            if (!Page.IsPostBack || !Settings.ShowFilterRow) return;
            string prefix = UniqueID + "$filter$";
            var filters = new Dictionary<string, string>();
            var parts = new List<string>();
            foreach (string key in Page.Request.Form.AllKeys)
            {
                if (key == null || !key.StartsWith(prefix)) continue;
                string field = key.Substring(prefix.Length), value = Page.Request.Form[key].Trim();
                if (value == "") continue;
                filters[field] = value;
                parts.Add("Convert([" + field.Replace("]", "\\]") + "], 'System.String') LIKE '%" + value.Replace("'", "''").Replace("[", "[[]").Replace("*", "[*]").Replace("%", "[%]") + "%'");
            }
            string expression = string.Join(" AND ", parts.ToArray());
            if (expression == FilterExpression) return;
            FilterExpression = expression;
            ViewState["Filters"] = filters;
        }

        protected override void RaisePostBackEvent(string eventArgument)
        {
            if (eventArgument.Contains("$"))
            {
                base.RaisePostBackEvent(eventArgument);
                return;
            }
            // The custom callback arrives here as a full page postback and the whole page renders
            // again, whereas in DevExpress PerformCallback sends an out-of-band callback that
            // renders only the grid.
            if (eventArgument != "Filter" && CustomCallback != null)
                CustomCallback(this, new ASPxGridViewCustomCallbackEventArgs(eventArgument));
            Rebind();
        }

        protected override int CreateChildControls(IEnumerable data, bool dataBinding)
        {
            var view = data as DataView;
            if (dataBinding && view != null && FilterExpression != "")
                data = new DataView(view.Table, FilterExpression, view.Sort, view.RowStateFilter);
            int count = base.CreateChildControls(data, dataBinding);
            if (Settings.ShowFilterRow && HeaderRow != null && Controls.Count > 0)
            {
                var table = (Table)Controls[0];
                var row = new GridViewRow(-1, -1, DataControlRowType.Separator, DataControlRowState.Normal);
                foreach (TableCell header in HeaderRow.Cells)
                {
                    var cell = new TableCell();
                    var field = ((DataControlFieldCell)header).ContainingField as BoundField;
                    if (field != null)
                    {
                        string value;
                        Filters.TryGetValue(field.DataField, out value);
                        cell.Text = "<input type=\"text\" name=\"" + UniqueID + "$filter$" + HttpUtility.HtmlAttributeEncode(field.DataField)
                            + "\" value=\"" + HttpUtility.HtmlAttributeEncode(value ?? "") + "\" onkeydown=\"if(event.keyCode==13){"
                            + HttpUtility.HtmlAttributeEncode(Page.ClientScript.GetPostBackEventReference(this, "Filter")) + ";return false;}\" />";
                    }
                    row.Cells.Add(cell);
                }
                table.Rows.AddAt(table.Rows.GetRowIndex(HeaderRow) + 1, row);
            }
            return count;
        }
    }
}
