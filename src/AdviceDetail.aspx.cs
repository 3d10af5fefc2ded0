/*
 * Saves reader comments and comma-separated tags for one advice item, and links each one to that
 * advice through a junction table. Both button handlers get the advice id from the query string
 * through getIdForAdvice. The comment path inserts the row, reads its identity on the same open
 * connection, then inserts the link. The tag path reuses a tag found by name or inserts a new one,
 * then links it. A handler that finishes redirects to a URL carrying the advice id. A tag of bad
 * length stops the handler early with a message in lblmsg.
 */
using System;
using System.Configuration;
using System.Data.SqlClient;
using System.Web;
using System.Web.UI;

namespace WebScriptingStartup
{
    public partial class AdviceDetail : System.Web.UI.Page
    {
        protected void Page_Load(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// Runs three statements in order on one open connection, and the using declaration
        /// disposes it when the method exits, even if a step throws.
        /// </summary>
        protected void btnCommentSubmit_Click(object sender, EventArgs e)
        {
            using SqlConnection conn = new SqlConnection(ConfigurationManager.ConnectionStrings["dbas15aicConnectionString"].ConnectionString);
            conn.Open();

            // Author and text come straight from the text boxes as parameters, and Date is the
            // server clock at the moment of submission.
            SqlCommand insComment = new SqlCommand("insert into Comments(ComAuthor, Comment, Date, Animal) values(@ComAuthor, @Comment, @Date, @Animal)", conn);

            string animal = "Hamster";

            insComment.Parameters.AddWithValue("@ComAuthor", tbCommentName.Text);
            insComment.Parameters.AddWithValue("@Comment", tbCommentText.Text);
            insComment.Parameters.AddWithValue("@Date", DateTime.Now);
            insComment.Parameters.AddWithValue("@Animal", animal);
            insComment.ExecuteNonQuery();

            // The comment must already be inserted here, because its id is the last identity this
            // connection made.
            int newCommentId = getLastIdForComment(conn);
            // This is parsed after the comment insert, so a malformed query string throws when the
            // comment is already saved but not yet linked.
            int adviceId = getIdForAdvice();

            connectCommentAndAdvice(newCommentId, adviceId, conn);

            conn.Close();

            try
            {

                conn.Open();

            } 
            catch (Exception ex)
            {

                lblmsg.Text = "Error: " + ex.Message;

                conn.Close();
            }

            // Redirecting after the post makes the browser load the page by GET, so a refresh does
            // not resubmit the comment; for example, id 7 gives HamAdviceDetail.aspx?AdviceId=7.
            Response.Redirect("HamAdviceDetail.aspx?AdviceId=" + adviceId);
        }

        /// <summary>
        /// Returns the Id of the comment that this connection has just inserted.
        /// </summary>
        protected int getLastIdForComment(SqlConnection conn)
        {
            // @@IDENTITY is the last identity this session produced, so this must run on the
            // connection that did the insert.
            SqlCommand cmd = new SqlCommand("SELECT @@IDENTITY AS Id", conn);

            SqlDataReader dr = cmd.ExecuteReader();
            //read one field - last id
            dr.Read();

            int id = Convert.ToInt32(dr["Id"]);
            //close reader
            dr.Close();

            return id;
        }

        /// <summary>
        /// Drops the first 10 characters, which is exactly the length of ?AdviceId=, and parses the
        /// rest, so ?AdviceId=42 gives 42. An empty query, a different first parameter or any text
        /// after the id makes it throw.
        /// </summary>
        protected int getIdForAdvice()
        {
            //Get the ID of the article being viewed so that we can add links
            return int.Parse(System.Web.HttpContext.Current.Request.Url.Query.Remove(0, 10));
        }

        protected void connectCommentAndAdvice(int commentId, int adviceId, SqlConnection conn)
        {
            SqlCommand insJunction = new SqlCommand("INSERT into CommentAdviceJunction (Comment_FKid, Advice_FKid) VALUES (@Comment_FKid, @Advice_FKid)", conn);
            insJunction.Parameters.AddWithValue("@Comment_FKid", commentId);
            insJunction.Parameters.AddWithValue("@Advice_FKid", adviceId);
            insJunction.ExecuteNonQuery();
        }

        protected void btnAddTag_Click(object sender, EventArgs e)
        {
            //Create database connection
            SqlConnection conn = new SqlConnection(ConfigurationManager.ConnectionStrings["dbas15aicConnectionString"].ConnectionString);

            int adviceId = getIdForAdvice();

            // Split tries ", " before ",", so "Cute, fluffy,pets" gives Cute, fluffy and pets with
            // no leading spaces. Empty entries, such as those from a,,b or a trailing comma, are
            // kept and handled below.
            foreach (string str in tbAddNewTag.Text.Split(new string[] { ", ", "," }, StringSplitOptions.None))
            {
                
                string newTagName = str.ToLower();

                int minChar = 3;
                int maxChar = 10;

                int chars = newTagName.Length;

                // Accepted lengths are 3 to 10 inclusive: a length of 2 gets the minimum message,
                // 11 gets the maximum message, and 0 falls through so that the entry is skipped.
                if (chars < minChar)
                {
                    if (chars > 0)
                    {
                        lblmsg.Text = "Please add a tag with " + minChar + " or more characters";
                        // Returning here skips the redirect, so lblmsg is shown, while tags from
                        // earlier entries stay saved and linked.
                        return;
                    }
                }

                else if (chars > maxChar)
                {
                    lblmsg.Text = "Please keep your tag below " + maxChar + " characters";
                    return;
                }

                conn.Open();

                //check to see if string is now empty

                if (newTagName.Length > 0)
                {
                    //check to see if tag already exists in DB. If so, don't add it.

                    int previousTagId = getIdForTag(newTagName, conn);

                    // The lookup matches on the name only, so a tag saved earlier for any animal
                    // is reused; a result of -1 means no tag was found.
                    if (previousTagId > 0)
                    {
                        connectTagAndAdvice(previousTagId, adviceId, conn);
                    } else
                    {
                        int tag_Id = addTagToDB(newTagName, conn);
                        connectTagAndAdvice(tag_Id, adviceId, conn);
                    }
                }
                conn.Close();
            }
            Response.Redirect("HamAdviceDetail.aspx?AdviceId=" + adviceId);
        }

        protected int getIdForTag(String tagName, SqlConnection conn)
        {
            // -1 is the not-found result, and if several rows share the name, only the first row
            // read is used.
            int tagId = -1;
            //This should select ID from tags where tagName is equal to the string in the tag adding textbox
            SqlCommand cmd = new SqlCommand("SELECT Id from Tags WHERE TagName=@TagName", conn);

            cmd.Parameters.AddWithValue("@TagName", tagName);
            SqlDataReader dr = cmd.ExecuteReader();

            if (dr.HasRows)
            {
                dr.Read();
                tagId = Convert.ToInt32(dr["Id"]);
            }
            dr.Close();

            return tagId;
        }

        /// <summary>
        /// Nothing here checks for an existing pair, so adding a tag already on this advice inserts
        /// another link row as far as this code goes.
        /// </summary>
        protected void connectTagAndAdvice(int tagId, int adviceId, SqlConnection conn)
        {
            // This should insert
            SqlCommand insJunction = new SqlCommand("INSERT into TagAdviceJunction (Tag_FKid, Advice_FKid) VALUES (@Tag_FKid, @Advice_FKid)", conn);
            insJunction.Parameters.AddWithValue("@Tag_FKid", tagId);
            insJunction.Parameters.AddWithValue("@Advice_FKid", adviceId);
            insJunction.ExecuteNonQuery();
        }

        protected int getNextAdviceId(SqlConnection conn)
        {
            SqlCommand cmd = new SqlCommand("SELECT Top 1 Id FROM Articles ORDER BY Id DESC", conn);

            SqlDataReader dr = cmd.ExecuteReader();
            //read one field - last id
            dr.Read();

            int id = Convert.ToInt16(dr["Id"]) + 1;
            //close reader
            dr.Close();

            return id;
        }

        /// <summary>
        /// Inserts a hamster tag and returns the id that the insert gave it.
        /// </summary>
        protected int addTagToDB(string tag, SqlConnection conn)
        {
            // Each tag inserted from this page carries this fixed animal value.
            string animal = "Hamster";
            SqlCommand newTag = new SqlCommand("INSERT into Tags (tagName, Animal) VALUES (@tagName, @Animal)", conn);
            newTag.Parameters.AddWithValue("@tagName", tag);
            newTag.Parameters.AddWithValue("@Animal", animal);
            newTag.ExecuteNonQuery();

            //Get tag Id

            SqlCommand cmd = new SqlCommand("SELECT @@IDENTITY AS Id", conn);

            // This is read on the same connection right after the insert, so @@IDENTITY gives the
            // new tag's id, which the link insert then needs.
            SqlDataReader dr = cmd.ExecuteReader();
            //read one field - last id
            dr.Read();

            int id = Convert.ToInt32(dr["Id"]);
            //close reader
            dr.Close();

            return id;
        }

    }
}
