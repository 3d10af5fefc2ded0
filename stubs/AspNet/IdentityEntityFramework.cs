// Stand-in for ASP.NET Identity's Entity Framework store (Microsoft.AspNet.Identity.EntityFramework),
// which is not served here: users kept in the AspNetUsers table through Entity Framework 6.
using System;
using System.Data.Entity;
using System.Linq;

namespace Microsoft.AspNet.Identity.EntityFramework
{
    public class IdentityUser
    {
        public IdentityUser()
        {
            Id = Guid.NewGuid().ToString();
        }

        public string Id { get; set; }

        public string UserName { get; set; }

        public string Email { get; set; }

        public string PasswordHash { get; set; }

        public bool LockoutEnabled { get; set; }

        public DateTime? LockoutEndDateUtc { get; set; }

        public int AccessFailedCount { get; set; }
    }

    public class IdentityDbContext<TUser> : DbContext where TUser : IdentityUser
    {
        public IdentityDbContext(string nameOrConnectionString) : base(nameOrConnectionString)
        {
        }

        protected override void OnModelCreating(DbModelBuilder modelBuilder)
        {
            modelBuilder.Entity<TUser>().ToTable("AspNetUsers");
        }
    }

    public class UserStore<TUser> : IUserStore<TUser> where TUser : IdentityUser
    {
        private readonly DbContext context;

        public UserStore(DbContext context)
        {
            this.context = context;
        }

        private DbSet<TUser> Users
        {
            get { return context.Set<TUser>(); }
        }

        public void Create(TUser user)
        {
            Users.Add(user);
            context.SaveChanges();
        }

        public void Update(TUser user)
        {
            context.SaveChanges();
        }

        public TUser FindById(string userId)
        {
            return Users.Find(userId);
        }

        public TUser FindByName(string userName)
        {
            return Users.FirstOrDefault(u => u.UserName == userName);
        }

        public TUser FindByEmail(string email)
        {
            return Users.FirstOrDefault(u => u.Email == email);
        }

        /// <summary>The context belongs to the OWIN context, which disposes it.</summary>
        public void Dispose()
        {
        }
    }
}
