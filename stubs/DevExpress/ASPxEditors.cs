// Stand-in for DevExpress ASPxDateEdit (commercial, not served): a text box that shows and reads a
// date in EditFormatString.
using System;
using System.Globalization;
using System.Web.UI.WebControls;

namespace DevExpress.Web.ASPxEditors
{
    public class ASPxDateEdit : TextBox
    {
        public string EditFormatString
        {
            get { return ViewState["EditFormatString"] as string ?? "dd-MM-yyyy"; }
            set { ViewState["EditFormatString"] = value; }
        }

        /// <summary>The date shown, a DateTime; null while the box is empty or holds no date.</summary>
        public object Value
        {
            get
            {
                DateTime date;
                if (DateTime.TryParseExact(Text.Trim(), EditFormatString, CultureInfo.InvariantCulture, DateTimeStyles.None, out date)) return date;
                return null;
            }
            set { Text = value == null ? "" : Convert.ToDateTime(value).ToString(EditFormatString, CultureInfo.InvariantCulture); }
        }

        public DateTime Date
        {
            get { return Value == null ? DateTime.MinValue : (DateTime)Value; }
            set { Value = value; }
        }
    }
}
