/*
 * Lets a user re-rate a product. Each load reads the product whose id is in the query string and
 * shows its price. The edit button checks the typed rating, stores it as this user's only rating
 * for that product, and returns to HamProductReview.aspx. On a postback Page_Load runs before the
 * button handler, so the price is reloaded then too.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using Microsoft.AspNet.Identity;

namespace WebScriptingStartup
{
    public partial class editHamProduct : System.Web.UI.Page
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            using System.Data.SqlClient.SqlConnection conn = new System.Data.SqlClient.SqlConnection(System.Configuration.ConfigurationManager.ConnectionStrings["dorledorConnectionString"].ConnectionString);
            conn.Open();

            // The id is cut from the raw query string, so a malformed query throws here before any
            // row is read.
            int id = getIdForProduct();

            System.Data.SqlClient.SqlCommand command = new System.Data.SqlClient.SqlCommand("SELECT [Id], [ProdName], [Supplier], [Price], [Rating], [Picture] FROM [Products] WHERE ([Id] = @Id)", conn);
            command.Parameters.AddWithValue("@Id", id);
            System.Data.SqlClient.SqlDataReader reader = command.ExecuteReader();

            // If no row matches, the price box keeps its text. Only Price is copied out of the
            // selected columns.
            if (reader.Read())
            {
                tbEditPrice.Text = reader["Price"].ToString();
            }
            reader.Close();
            conn.Close();
        }

        protected int getIdForProduct()
        {
            // Url.Query keeps its leading '?', so dropping eight characters from "?ProdId=12"
            // leaves "12". A shorter query throws ArgumentOutOfRangeException, and non-digits
            // throw FormatException.
            return int.Parse(HttpContext.Current.Request.Url.Query.Remove(0, 8));
        }

        protected void editButton_Click(object sender, EventArgs e)
        {
            if (IsPostBack && tbEditRating.Text.Length > 0)
            {
                float newRating;
                // Accepts 1 to 5 inclusive, fractions included: "4.5" passes, while "0", "6" or
                // "abc" show the message and write nothing.
                if (!float.TryParse(tbEditRating.Text, out newRating) || newRating < 1 || newRating > 5)
                {
                    lblmsg.Text = "Rating must be from 1 to 5";
                }
                else
                {
                    int item = Convert.ToInt32(Request["ProdId"]);
                    string userid = User.Identity.GetUserId();
                    using System.Data.SqlClient.SqlConnection conn = new System.Data.SqlClient.SqlConnection(System.Configuration.ConfigurationManager.ConnectionStrings["dorledorConnectionString"].ConnectionString);
                    conn.Open();

                    // Deleting before inserting leaves this user with just the new rating for the
                    // product.
                    System.Data.SqlClient.SqlCommand command = new System.Data.SqlClient.SqlCommand("DELETE FROM Ratings WHERE fk_User = @fk_User AND fk_Product = @item", conn);
                    command.Parameters.AddWithValue("@fk_User", userid);
                    command.Parameters.AddWithValue("@item", item);

                    command.ExecuteNonQuery();

                    System.Data.SqlClient.SqlCommand newRatingCommand = new System.Data.SqlClient.SqlCommand("INSERT INTO Ratings (fk_User, Rating, fk_Product) VALUES (@fk_User, @Rating, @fk_Product)", conn);
                    newRatingCommand.Parameters.AddWithValue("@fk_User", userid);
                    newRatingCommand.Parameters.AddWithValue("@Rating", newRating);
                    newRatingCommand.Parameters.AddWithValue("@fk_Product", item);

                    try
                    {
                        newRatingCommand.ExecuteNonQuery();
                    }
                    catch (Exception ex)
                    {
                        lblmsg.Text = ex.ToString();
                        return;
                    }
                    conn.Close();

                    Response.Redirect("../HamProductReview.aspx");
                }

            }
            else
            {
                lblmsg.Text = "Add a number from 1 to 5";
            }
        }

    }
}
