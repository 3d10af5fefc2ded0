/*
 * Backs a Web Forms page whose load handler is empty, so it adds no behavior.
 */
using System;

namespace WebScriptingStartup
{
    public partial class About : System.Web.UI.Page
    {
        protected void Page_Load(object sender, EventArgs e)
        {
        }

    }
}
