// Stand-in for DevExpress ASPxPageControl (commercial, not served): a strip of named tabs, declared
// in markup; a disabled tab shows as not clickable.
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace DevExpress.Web.ASPxTabControl
{
    public class TabPage
    {
        public TabPage() { Enabled = true; }
        public string Name { get; set; }
        public string Text { get; set; }
        public bool Enabled { get; set; }
    }

    public class TabPageCollection : Collection<TabPage>
    {
        public TabPage FindByName(string name)
        {
            foreach (TabPage page in this) if (page.Name == name) return page;
            return null;
        }
    }

    [ParseChildren(true), PersistChildren(false)]
    public class ASPxPageControl : WebControl
    {
        readonly TabPageCollection tabPages = new TabPageCollection();

        [PersistenceMode(PersistenceMode.InnerProperty), DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public TabPageCollection TabPages { get { return tabPages; } }

        public int ActiveTabIndex { get; set; }

        protected override HtmlTextWriterTag TagKey { get { return HtmlTextWriterTag.Div; } }

        protected override void RenderContents(HtmlTextWriter writer)
        {
            for (int i = 0; i < tabPages.Count; i++)
            {
                TabPage page = tabPages[i];
                string text = HttpUtility.HtmlEncode(page.Text ?? page.Name);
                // The tabs render only as labels, so a click changes nothing, unlike DevExpress,
                // where clicking an enabled tab makes it active and shows its content.
                if (i == ActiveTabIndex) writer.Write("<b class=\"tab active\">" + text + "</b> ");
                else if (page.Enabled) writer.Write("<a class=\"tab\" href=\"#\">" + text + "</a> ");
                else writer.Write("<span class=\"tab disabled\" aria-disabled=\"true\" style=\"color:gray\">" + text + "</span> ");
            }
        }
    }
}
