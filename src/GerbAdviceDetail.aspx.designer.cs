namespace WebScriptingStartup
{
    public partial class GerbAdviceDetail
    {
        protected global::System.Web.UI.WebControls.SqlDataSource SqlDataSource1;

        protected global::System.Web.UI.WebControls.Repeater Repeater1;

        protected global::System.Web.UI.WebControls.Repeater Repeater3;

        protected global::System.Web.UI.WebControls.SqlDataSource SqlDataSource2;

        protected global::System.Web.UI.WebControls.TextBox tbAddNewTag;

        protected global::System.Web.UI.WebControls.Button btnAddTag;

        protected global::System.Web.UI.WebControls.Label Label2;

        protected global::System.Web.UI.WebControls.Repeater Repeater4;

        protected global::System.Web.UI.WebControls.SqlDataSource SqlDataSource3;

        protected global::System.Web.UI.WebControls.TextBox tbCommentName;

        protected global::System.Web.UI.WebControls.TextBox tbCommentText;

        protected global::System.Web.UI.WebControls.Button btnCommentSubmit;

        protected global::System.Web.UI.WebControls.Label lblmsg;
    }
}
