/*
 * Saves a signed-in user's rating for a product from the request's Score and Item values,
 * replacing any rating that user already gave that product. The page writes no output of its own.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using Microsoft.AspNet.Identity;

namespace WebScriptingStartup
{
    public partial class SaveRatings : System.Web.UI.Page
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            // Request.Params looks in the query string, form, cookies and server variables. A
            // missing value converts to 0, and non-numeric text throws here.
            float score = Convert.ToSingle(Request.Params["Score"]);
            int item = Convert.ToInt32(Request.Params["Item"]);
            string userid = User.Identity.GetUserId();

            // A score of 0, an item below 5 or no user id skips the write. For example, Score=4
            // and Item=7 for a signed-in user pass.
            if((score !=0)&&(item>=5)&&(!string.IsNullOrEmpty(userid)))
            {
                System.Data.SqlClient.SqlConnection conn = new System.Data.SqlClient.SqlConnection(System.Configuration.ConfigurationManager.ConnectionStrings["dorledorConnectionString"].ConnectionString);
                conn.Open();

                System.Data.SqlClient.SqlCommand command = new System.Data.SqlClient.SqlCommand("DELETE FROM Ratings WHERE fk_User = @fk_User AND fk_Product = @item", conn);
                command.Parameters.AddWithValue("@fk_User", userid);
                command.Parameters.AddWithValue("@item", item);

                command.ExecuteNonQuery();

                System.Data.SqlClient.SqlCommand newRatingCommand = new System.Data.SqlClient.SqlCommand("INSERT INTO Ratings (fk_User, Rating, fk_Product) VALUES (@fk_User, @Rating, @fk_Product)", conn);
                newRatingCommand.Parameters.AddWithValue("@fk_User", userid);
                newRatingCommand.Parameters.AddWithValue("@Rating",score);
                newRatingCommand.Parameters.AddWithValue("@fk_Product", item);

                newRatingCommand.ExecuteNonQuery();
                conn.Close();
            }
        }
    }
}
