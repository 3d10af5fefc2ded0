namespace WebScriptingStartup
{
    public partial class AdviceByTag
    {
        protected global::System.Web.UI.WebControls.SqlDataSource SqlDataSource1;

        protected global::System.Web.UI.WebControls.Repeater Repeater1;

        protected global::System.Web.UI.WebControls.Repeater Repeater3;
    }
}
