/*
 * Lets a signed-in user add a gerbil product. The load step hides the add form from anonymous
 * visitors. The insert button writes the form's fields as one Products row, with Animal fixed to
 * "Gerbil".
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace WebScriptingStartup
{
    public partial class GerbProductReview : System.Web.UI.Page
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            if (!User.Identity.IsAuthenticated)
            {
                addNewProdArea.Visible = false;
            }

        }

        protected void insertButton_Click(object sender, EventArgs e)
        {
            System.Data.SqlClient.SqlConnection conn = new System.Data.SqlClient.SqlConnection(System.Configuration.ConfigurationManager.ConnectionStrings["dorledorConnectionString"].ConnectionString);
            conn.Open();

            System.Data.SqlClient.SqlCommand command = new System.Data.SqlClient.SqlCommand("insert into Products(ProdName, Supplier, Price, Animal, Picture) values(@ProdName, @Supplier, @Price, @Animal, @Picture)", conn);
            string ani = "Gerbil";
            command.Parameters.AddWithValue("@ProdName", tbInsertProdName.Text);
            command.Parameters.AddWithValue("@Supplier", tbInsertSupplier.Text);
            // Price is sent as the raw text of its box. Text the database can't convert makes the
            // insert throw, and the catch below shows that error instead.
            command.Parameters.AddWithValue("@Price", tbInsertPrice.Text);
            command.Parameters.AddWithValue("@Animal", ani);
            command.Parameters.AddWithValue("@Picture", tbInsertPicture.Text);

            try
            {
                command.ExecuteNonQuery();
            }
            
            catch (Exception ex)
            {
                lblmsg.Text = "Error: " + ex.Message;
                conn.Close();
                return;
            }
            conn.Close();
            // Redirecting to the same page turns the post into a fresh request, so reloading the
            // page does not insert the row again.
            Response.Redirect("GerbProductReview.aspx");

        }
    }
}
