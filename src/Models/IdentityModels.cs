using Microsoft.AspNet.Identity.EntityFramework;

namespace WebScriptingStartup.Models
{
    // The site's user; its columns are those of IdentityUser in AspNetUsers.
    public class ApplicationUser : IdentityUser
    {
    }

    public class ApplicationDbContext : IdentityDbContext<ApplicationUser>
    {
        public ApplicationDbContext()
            : base("DefaultConnection")
        {
        }

        public static ApplicationDbContext Create()
        {
            return new ApplicationDbContext();
        }
    }
}
