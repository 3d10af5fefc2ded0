using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using Microsoft.AspNet.Identity;
using Microsoft.AspNet.Identity.Owin;
using WebScriptingStartup.Models;

namespace WebScriptingStartup.Account
{
    public partial class Login : Page
    {
        protected TextBox Email;
        protected TextBox Password;
        protected Literal FailureText;

        /// <summary>
        /// Signs in with e-mail and password: a locked-out account is refused, a wrong password
        /// counts towards lockout, and a right one resets the count and returns to ReturnUrl.
        /// </summary>
        protected void LogIn_Click(object sender, EventArgs e)
        {
            var manager = Context.GetOwinContext().GetUserManager<ApplicationUserManager>();
            ApplicationUser user = manager.FindByName(Email.Text);
            if (user == null)
            {
                FailureText.Text = "Invalid login attempt";
                return;
            }
            if (manager.IsLockedOut(user.Id))
            {
                FailureText.Text = "This account has been locked out, please try again later.";
                return;
            }
            if (!manager.CheckPassword(user, Password.Text))
            {
                manager.AccessFailed(user.Id);
                FailureText.Text = "Invalid login attempt";
                return;
            }
            manager.ResetAccessFailedCount(user.Id);
            Context.GetOwinContext().Authentication.SignIn(manager.CreateIdentity(user, DefaultAuthenticationTypes.ApplicationCookie));
            string returnUrl = Request.QueryString["ReturnUrl"];
            Response.Redirect(IsLocalUrl(returnUrl) ? returnUrl : "~/Default.aspx");
        }

        private static bool IsLocalUrl(string url)
        {
            return !string.IsNullOrEmpty(url) && url.StartsWith("/") && !url.StartsWith("//") && !url.StartsWith("/\\");
        }
    }
}
