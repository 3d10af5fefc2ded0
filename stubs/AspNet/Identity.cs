// Stand-in for ASP.NET Identity Core (Microsoft.AspNet.Identity), which is not served here: the
// user manager, its validators, password hashing and lockout, and the claims identity it makes.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Claims;
using System.Security.Cryptography;
using System.Security.Principal;
using System.Threading.Tasks;
using Microsoft.AspNet.Identity.EntityFramework;

namespace Microsoft.AspNet.Identity
{
    public interface IUserStore<TUser> : IDisposable where TUser : IdentityUser
    {
        void Create(TUser user);

        void Update(TUser user);

        TUser FindById(string userId);

        TUser FindByName(string userName);

        TUser FindByEmail(string email);
    }

    public class IdentityResult
    {
        public IdentityResult(IEnumerable<string> errors)
        {
            Errors = errors.ToList();
            Succeeded = Errors.Count() == 0;
        }

        public bool Succeeded { get; private set; }

        public IEnumerable<string> Errors { get; private set; }
    }

    public class IdentityMessage
    {
    }

    public interface IIdentityMessageService
    {
        Task SendAsync(IdentityMessage message);
    }

    public interface IUserTokenProvider<TUser> where TUser : IdentityUser
    {
    }

    public class PhoneNumberTokenProvider<TUser> : IUserTokenProvider<TUser> where TUser : IdentityUser
    {
        public string MessageFormat { get; set; }
    }

    public class EmailTokenProvider<TUser> : IUserTokenProvider<TUser> where TUser : IdentityUser
    {
        public string Subject { get; set; }

        public string BodyFormat { get; set; }
    }

    public static class DefaultAuthenticationTypes
    {
        public const string ApplicationCookie = "ApplicationCookie";
    }

    public static class IdentityExtensions
    {
        /// <summary>The user's Id, kept in the NameIdentifier claim; null for an anonymous user.</summary>
        public static string GetUserId(this IIdentity identity)
        {
            var claims = identity as ClaimsIdentity;
            Claim claim = claims == null ? null : claims.FindFirst(ClaimTypes.NameIdentifier);
            return claim == null ? null : claim.Value;
        }
    }

    public class UserValidator<TUser> where TUser : IdentityUser
    {
        private readonly UserManager<TUser> manager;

        public UserValidator(UserManager<TUser> manager)
        {
            this.manager = manager;
        }

        public bool AllowOnlyAlphanumericUserNames { get; set; }

        public bool RequireUniqueEmail { get; set; }

        internal IEnumerable<string> Validate(TUser user)
        {
            if (string.IsNullOrWhiteSpace(user.UserName))
            {
                yield return "Name cannot be empty.";
            }
            else if (AllowOnlyAlphanumericUserNames && !user.UserName.All(char.IsLetterOrDigit))
            {
                yield return "User name " + user.UserName + " is invalid, can only contain letters or digits.";
            }
            else if (manager.FindByName(user.UserName) != null)
            {
                yield return "Name " + user.UserName + " is already taken.";
            }
            if (RequireUniqueEmail)
            {
                if (string.IsNullOrWhiteSpace(user.Email))
                {
                    yield return "Email cannot be empty.";
                }
                else if (manager.Store.FindByEmail(user.Email) != null)
                {
                    yield return "Email '" + user.Email + "' is already taken.";
                }
            }
        }
    }

    public class PasswordValidator
    {
        public int RequiredLength { get; set; }

        public bool RequireNonLetterOrDigit { get; set; }

        public bool RequireDigit { get; set; }

        public bool RequireLowercase { get; set; }

        public bool RequireUppercase { get; set; }

        internal IEnumerable<string> Validate(string password)
        {
            password = password ?? "";
            if (password.Length < RequiredLength)
                yield return "Passwords must be at least " + RequiredLength + " characters.";
            if (RequireNonLetterOrDigit && password.All(char.IsLetterOrDigit))
                yield return "Passwords must have at least one non letter or digit character.";
            if (RequireDigit && !password.Any(char.IsDigit))
                yield return "Passwords must have at least one digit ('0'-'9').";
            if (RequireLowercase && !password.Any(char.IsLower))
                yield return "Passwords must have at least one lowercase ('a'-'z').";
            if (RequireUppercase && !password.Any(char.IsUpper))
                yield return "Passwords must have at least one uppercase ('A'-'Z').";
        }
    }

    public class UserManager<TUser> : IDisposable where TUser : IdentityUser
    {
        private readonly Dictionary<string, IUserTokenProvider<TUser>> twoFactorProviders = new Dictionary<string, IUserTokenProvider<TUser>>();

        public UserManager(IUserStore<TUser> store)
        {
            Store = store;
        }

        protected internal IUserStore<TUser> Store { get; private set; }

        public UserValidator<TUser> UserValidator { get; set; }

        public PasswordValidator PasswordValidator { get; set; }

        public bool UserLockoutEnabledByDefault { get; set; }

        public TimeSpan DefaultAccountLockoutTimeSpan { get; set; }

        public int MaxFailedAccessAttemptsBeforeLockout { get; set; }

        public IIdentityMessageService EmailService { get; set; }

        public IIdentityMessageService SmsService { get; set; }

        public IUserTokenProvider<TUser> UserTokenProvider { get; set; }

        public void RegisterTwoFactorProvider(string twoFactorProvider, IUserTokenProvider<TUser> provider)
        {
            twoFactorProviders[twoFactorProvider] = provider;
        }

        /// <summary>Validates the user and the password, then stores the user with a salted hash.</summary>
        public IdentityResult Create(TUser user, string password)
        {
            var errors = new List<string>();
            if (UserValidator != null)
                errors.AddRange(UserValidator.Validate(user));
            if (PasswordValidator != null)
                errors.AddRange(PasswordValidator.Validate(password));
            if (errors.Count == 0)
            {
                user.PasswordHash = HashPassword(password);
                user.LockoutEnabled = UserLockoutEnabledByDefault;
                Store.Create(user);
            }
            return new IdentityResult(errors);
        }

        public TUser FindByName(string userName)
        {
            return Store.FindByName(userName);
        }

        public bool CheckPassword(TUser user, string password)
        {
            if (user == null || user.PasswordHash == null || password == null)
                return false;
            byte[] stored = Convert.FromBase64String(user.PasswordHash);
            using (var pbkdf2 = new Rfc2898DeriveBytes(password, stored.Take(16).ToArray(), 1000))
            {
                return pbkdf2.GetBytes(32).SequenceEqual(stored.Skip(16));
            }
        }

        public bool IsLockedOut(string userId)
        {
            TUser user = Store.FindById(userId);
            return user.LockoutEnabled && user.LockoutEndDateUtc.HasValue && user.LockoutEndDateUtc.Value > DateTime.UtcNow;
        }

        /// <summary>Counts a failed sign-in; the last allowed failure locks the account.</summary>
        public IdentityResult AccessFailed(string userId)
        {
            TUser user = Store.FindById(userId);
            user.AccessFailedCount++;
            if (user.LockoutEnabled && user.AccessFailedCount >= MaxFailedAccessAttemptsBeforeLockout)
            {
                user.LockoutEndDateUtc = DateTime.UtcNow + DefaultAccountLockoutTimeSpan;
                user.AccessFailedCount = 0;
            }
            Store.Update(user);
            return new IdentityResult(new string[0]);
        }

        public IdentityResult ResetAccessFailedCount(string userId)
        {
            TUser user = Store.FindById(userId);
            user.AccessFailedCount = 0;
            Store.Update(user);
            return new IdentityResult(new string[0]);
        }

        public ClaimsIdentity CreateIdentity(TUser user, string authenticationType)
        {
            return new ClaimsIdentity(new[]
            {
                new Claim(ClaimTypes.NameIdentifier, user.Id),
                new Claim(ClaimTypes.Name, user.UserName),
            }, authenticationType);
        }

        public void Dispose()
        {
            Store.Dispose();
        }

        private static string HashPassword(string password)
        {
            using (var pbkdf2 = new Rfc2898DeriveBytes(password, 16, 1000))
            {
                return Convert.ToBase64String(pbkdf2.Salt.Concat(pbkdf2.GetBytes(32)).ToArray());
            }
        }
    }
}
