/*
 * Backs a Web Forms page whose load handler is empty, so its data source and repeaters declared in
 * the partial class work without code here.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Data.SqlClient;

namespace WebScriptingStartup
{
    public partial class GPAdviceByTag : System.Web.UI.Page
    {
        protected void Page_Load(object sender, EventArgs e)
        {
        }

    }
}
