/*
 * Holds protected fields for one SqlDataSource and two Repeaters of the page. Page_Load is empty,
 * so no code here binds or fills any of them.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace WebScriptingStartup
{
	public partial class GerbAdviceByTag : System.Web.UI.Page
	{
        protected System.Web.UI.WebControls.SqlDataSource SqlDataSource1;
        protected System.Web.UI.WebControls.Repeater Repeater1;
        protected System.Web.UI.WebControls.Repeater Repeater3;

        protected void Page_Load(object sender, EventArgs e)
		{
			
		}
	}
}
