using System;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace WebScriptingStartup
{
    public partial class AddNewGerbAdvice : System.Web.UI.Page
    {
        protected void Page_Load(object sender, EventArgs e)
        {

        }

        //The advice and its tags are written in one transaction: a refused tag or a failed insert saves none of them.
        System.Data.SqlClient.SqlTransaction transaction;

        protected void btnAdviceSubmit_Click(object sender, EventArgs e)
        {

            string fn = fuAdvicePic.FileName;
            // The path is built even without an upload, since fn also feeds the JPG column.
            string saveLocation = Server.MapPath("~/Files") + "/" + fn;
            if (fuAdvicePic.HasFile)
            {
                // Only a name whose extension maps to an image type passes; otherwise nothing is
                // saved or inserted.
                if (!isImageFileName(fn))
                {
                    lblmsg.Text = "Please choose a picture file";
                    return;
                }
                //A picture of another advice with the same name is kept: this one gets a name of its own.
                if (System.IO.File.Exists(saveLocation))
                {
                    // "N" gives 32 hex digits without hyphens, so "hay.jpg" becomes those digits
                    // followed by "hay.jpg".
                    fn = Guid.NewGuid().ToString("N") + fn;
                    saveLocation = Server.MapPath("~/Files") + "/" + fn;
                }
                fuAdvicePic.SaveAs(saveLocation);
            }


            using System.Data.SqlClient.SqlConnection conn = new System.Data.SqlClient.SqlConnection(System.Configuration.ConfigurationManager.ConnectionStrings["dorledorConnectionString"].ConnectionString);
            conn.Open();
            // Kept in the field so the helper methods enlist their commands in it; SqlClient
            // refuses commands that leave it out.
            transaction = conn.BeginTransaction();

            // SCOPE_IDENTITY yields the new advice id as a decimal, hence Convert.ToInt32.
            System.Data.SqlClient.SqlCommand command = new System.Data.SqlClient.SqlCommand("insert into Articles(Title, Author, Date, Body, JPG, Animal) values(@Title, @Author, @Date, @Body, @JPG, @Animal); SELECT SCOPE_IDENTITY()", conn, transaction);
            string gerb = "Gerbil";
            command.Parameters.AddWithValue("@Title", tbAdviceTitle.Text);
            command.Parameters.AddWithValue("@Author", User.Identity.Name);
            command.Parameters.AddWithValue("@Date", DateTime.Now);
            command.Parameters.AddWithValue("@Body", tbAdviceText.Text);
            command.Parameters.AddWithValue("@JPG", "Files/" + fn);
            command.Parameters.AddWithValue("@Animal", gerb);

            //The advice is inserted first, so that its tags are connected to the id it gets.
            int adviceId;
            try
            {
                adviceId = Convert.ToInt32(command.ExecuteScalar());
            }

            catch (Exception ex)
            {
                lblmsg.Text = "Error: " + ex.Message;
                // Nothing was committed, so disposing the connection rolls the transaction back.
                conn.Close();
                return;
            }

            //Add user's own tags to database's tags database
            string[] tags = tbAddNewTag.Text.Split(new string[] { ", ", "," }, StringSplitOptions.None);

            // ", " is listed before "," so "hay, wood,nuts" gives "hay", "wood" and "nuts". An
            // empty box gives one empty tag.
            foreach (string tag in tags)
            {
                // Tags are kept in lower case, so "Hay" and "hay" share one row.
                string lowerTag = tag.ToLower();

                //Check length of tag
                int minTagLength = 3;
                int maxTagLength = 10;
                // An empty tag is skipped, 1 to 2 or 11 and more characters are refused, and 3 to
                // 10 are kept.
                int tagLength = lowerTag.Length;

                //Check so the tag has more than the required length.
                if (tagLength < minTagLength && tagLength > 0)
                {
                    lblmsg.Text = "Please add a tag with " + minTagLength + " or more characters";
                    // Returning before Commit discards the advice and every tag connected so far.
                    return;
                }
                //Check so the tag do not have too many characters, so it won't look weird.
                else if (tagLength > maxTagLength)
                {
                    lblmsg.Text = "Please keep your tag below " + maxTagLength + " characters";
                    return;
                }
                else
                {
                    if (lowerTag.Length > 0)
                    {
                        int id = getIdForTag(lowerTag, conn);
                        // getIdForTag returns -1 for an unknown name, so a positive id means the
                        // tag exists.
                        if (id > 0)
                        {
                            connectTagAndAdvice(id, adviceId, conn);
                        }
                        else
                        {
                            int tagId = addTagToDB(lowerTag, conn);
                            connectTagAndAdvice(tagId, adviceId, conn);
                        }
                    }
                }
            }

            //Add the selected tags to the Junction Database
            for (int i = 0; i < cbTags.Items.Count; i++)
            {
                if (cbTags.Items[i].Selected)
                {
                    int tagId = Convert.ToInt32(cbTags.Items[i].Value);

                    connectTagAndAdvice(tagId, adviceId, conn);

                }
            }

            // This is the only commit: the advice and all its tags become visible together.
            transaction.Commit();
            conn.Close();
            Response.Redirect("../GerbCareAdvice.aspx");

        }

        /// <summary>
        /// Decides by the extension through MimeMapping; the file content is not read.
        /// </summary>
        private static bool isImageFileName(string fileName)
        {
            string mimeType = MimeMapping.GetMimeMapping(fileName);
            return mimeType != null && mimeType.StartsWith("image/", StringComparison.OrdinalIgnoreCase);
        }

        protected int getIdForTag(string tagName, System.Data.SqlClient.SqlConnection conn)
        {
            int tagId = -1;

            //Use the TagName to check the id for the specified tag.
            System.Data.SqlClient.SqlCommand command = new System.Data.SqlClient.SqlCommand("SELECT Id from Tags WHERE TagName=@TagName", conn, transaction);
            command.Parameters.AddWithValue("@TagName", tagName);
            System.Data.SqlClient.SqlDataReader reader = command.ExecuteReader();


            //Check if there is any tag with the specified tagName, if so it reads the data and then return's it's id
            if (reader.HasRows)
            {
                reader.Read();
                tagId = Convert.ToInt32(reader["Id"]);
            }

            // Closed before returning, as the caller runs more commands on this connection.
            reader.Close();

            //if no tag with the name tagName exists the function returns -1 without doing anything.

            return tagId;
        }

        //Connect the specified tag with the specified Advice
        protected void connectTagAndAdvice(int tagId, int adviceId, System.Data.SqlClient.SqlConnection conn)
        {
            System.Data.SqlClient.SqlCommand adviceCommand = new System.Data.SqlClient.SqlCommand("INSERT into TagAdviceJunction (Tag_FKid, Advice_FKid) VALUES (@Tag_FKid, @Advice_FKid)", conn, transaction);
            adviceCommand.Parameters.AddWithValue("@Tag_FKid", tagId);
            adviceCommand.Parameters.AddWithValue("@Advice_FKid", adviceId);
            adviceCommand.ExecuteNonQuery();
        }

        //Function only called when a user's own tag needs to be added to the tag database, returns the id of the user's tag.
        protected int addTagToDB(string tag, System.Data.SqlClient.SqlConnection conn)
        {
            string gerb = "Gerbil";
            System.Data.SqlClient.SqlCommand addTagToDBcommand = new System.Data.SqlClient.SqlCommand("INSERT into Tags (tagName, Animal) VALUES (@tagName, @Animal)", conn, transaction);
            addTagToDBcommand.Parameters.AddWithValue("@tagName", tag);
            addTagToDBcommand.Parameters.AddWithValue("@Animal", gerb);
            addTagToDBcommand.ExecuteNonQuery();

            // @@IDENTITY gives the last identity made on this connection, here by the insert just
            // above.
            System.Data.SqlClient.SqlCommand recentAddedTagIdCommand = new System.Data.SqlClient.SqlCommand("SELECT @@IDENTITY AS Id", conn, transaction);
            System.Data.SqlClient.SqlDataReader reader = recentAddedTagIdCommand.ExecuteReader();
            reader.Read();
            int id = Convert.ToInt32(reader["Id"]);
            reader.Close();

            return id;
        }
    }
}
