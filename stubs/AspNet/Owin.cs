// Stand-in for OWIN/Katana (Owin, Microsoft.Owin, Microsoft.Owin.Security, its Cookies and
// DataProtection parts, Microsoft.Owin.Host.SystemWeb) and for ASP.NET Identity's OWIN parts
// (Microsoft.AspNet.Identity.Owin), none of which is served here. One IHttpModule runs the
// [assembly: OwinStartup] class once, makes each request's OWIN context with its per-context
// objects, reads the sign-in cookie into HttpContext.User and sends a 401 to the login page.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Security.Claims;
using System.Security.Principal;
using System.Web;
using System.Web.Compilation;
using System.Web.Security;
using Microsoft.AspNet.Identity;
using Microsoft.AspNet.Identity.EntityFramework;
using Microsoft.AspNet.Identity.Owin;
using Microsoft.Owin;
using Microsoft.Owin.Host.SystemWeb;
using Microsoft.Owin.Security;
using Microsoft.Owin.Security.Cookies;
using Microsoft.Owin.Security.DataProtection;
using Owin;

namespace Owin
{
    public interface IAppBuilder
    {
        IDictionary<string, object> Properties { get; }
    }

    public static class AppBuilderExtensions
    {
        public static IAppBuilder CreatePerOwinContext<T>(this IAppBuilder app, Func<T> createCallback) where T : class, IDisposable
        {
            return app.CreatePerOwinContext<T>((options, context) => createCallback());
        }

        /// <summary>Each request's OWIN context gets its own T, disposed at the request's end.</summary>
        public static IAppBuilder CreatePerOwinContext<T>(this IAppBuilder app, Func<IdentityFactoryOptions<T>, IOwinContext, T> createCallback) where T : class, IDisposable
        {
            var options = new IdentityFactoryOptions<T> { DataProtectionProvider = (IDataProtectionProvider)app.Properties[AppBuilder.DataProtectionProviderKey] };
            ((AppBuilder)app).PerContext.Add(context => context.Set(OwinContextExtensions.KeyFor<T>(), createCallback(options, context)));
            return app;
        }

        public static IAppBuilder UseCookieAuthentication(this IAppBuilder app, CookieAuthenticationOptions options)
        {
            ((AppBuilder)app).Cookie = options;
            return app;
        }
    }
}

namespace Microsoft.Owin
{
    [AttributeUsage(AttributeTargets.Assembly)]
    public sealed class OwinStartupAttribute : Attribute
    {
        public OwinStartupAttribute(Type startupType)
        {
            StartupType = startupType;
        }

        public Type StartupType { get; private set; }
    }

    public struct PathString
    {
        public PathString(string value)
        {
            Value = value;
        }

        public string Value { get; private set; }
    }

    public interface IOwinContext
    {
        IAuthenticationManager Authentication { get; }

        T Get<T>(string key);

        IOwinContext Set<T>(string key, T value);
    }
}

namespace Microsoft.Owin.Security
{
    public interface IAuthenticationManager
    {
        void SignIn(params ClaimsIdentity[] identities);
    }
}

namespace Microsoft.Owin.Security.Cookies
{
    public class CookieAuthenticationOptions
    {
        public string AuthenticationType { get; set; }

        public PathString LoginPath { get; set; }
    }
}

namespace Microsoft.Owin.Security.DataProtection
{
    public interface IDataProtector
    {
        byte[] Protect(byte[] userData);

        byte[] Unprotect(byte[] protectedData);
    }

    public interface IDataProtectionProvider
    {
        IDataProtector Create(params string[] purposes);
    }
}

namespace Microsoft.AspNet.Identity.Owin
{
    public class IdentityFactoryOptions<T> where T : IDisposable
    {
        public IDataProtectionProvider DataProtectionProvider { get; set; }
    }

    public class DataProtectorTokenProvider<TUser> : IUserTokenProvider<TUser> where TUser : IdentityUser
    {
        public DataProtectorTokenProvider(IDataProtector protector)
        {
            Protector = protector;
        }

        public IDataProtector Protector { get; private set; }
    }

    public static class OwinContextExtensions
    {
        internal static string KeyFor<T>()
        {
            return "AspNet.Identity.Owin:" + typeof(T).AssemblyQualifiedName;
        }

        public static T Get<T>(this IOwinContext context)
        {
            return context.Get<T>(KeyFor<T>());
        }

        public static TManager GetUserManager<TManager>(this IOwinContext context)
        {
            return context.Get<TManager>();
        }
    }
}

namespace System.Web
{
    public static class HttpContextExtensions
    {
        public static IOwinContext GetOwinContext(this HttpContext context)
        {
            return (IOwinContext)context.Items[typeof(IOwinContext)];
        }
    }
}

namespace Microsoft.Owin.Host.SystemWeb
{
    internal class AppBuilder : IAppBuilder
    {
        internal const string DataProtectionProviderKey = "security.DataProtectionProvider";

        public IDictionary<string, object> Properties { get; } = new Dictionary<string, object>
        {
            { DataProtectionProviderKey, new MachineKeyDataProtectionProvider() },
        };

        internal List<Action<IOwinContext>> PerContext { get; } = new List<Action<IOwinContext>>();

        internal CookieAuthenticationOptions Cookie { get; set; }
    }

    internal class MachineKeyDataProtectionProvider : IDataProtectionProvider
    {
        public IDataProtector Create(params string[] purposes)
        {
            return new MachineKeyDataProtector(purposes);
        }

        private class MachineKeyDataProtector : IDataProtector
        {
            private readonly string[] purposes;

            public MachineKeyDataProtector(string[] purposes)
            {
                this.purposes = purposes;
            }

            public byte[] Protect(byte[] userData)
            {
                return MachineKey.Protect(userData, purposes);
            }

            public byte[] Unprotect(byte[] protectedData)
            {
                return MachineKey.Unprotect(protectedData, purposes);
            }
        }
    }

    internal class OwinContext : IOwinContext, IAuthenticationManager
    {
        private readonly Dictionary<string, object> environment = new Dictionary<string, object>();
        private readonly HttpContext httpContext;
        private readonly CookieAuthenticationOptions cookie;

        public OwinContext(HttpContext httpContext, CookieAuthenticationOptions cookie)
        {
            this.httpContext = httpContext;
            this.cookie = cookie;
        }

        public IAuthenticationManager Authentication
        {
            get { return this; }
        }

        public T Get<T>(string key)
        {
            object value;
            return environment.TryGetValue(key, out value) ? (T)value : default(T);
        }

        public IOwinContext Set<T>(string key, T value)
        {
            environment[key] = value;
            return this;
        }

        /// <summary>Writes the identity's claims, protected by the machine key, into the sign-in cookie.</summary>
        public void SignIn(params ClaimsIdentity[] identities)
        {
            foreach (ClaimsIdentity identity in identities.Where(i => i.AuthenticationType == cookie.AuthenticationType))
            {
                var buffer = new MemoryStream();
                using (var writer = new BinaryWriter(buffer))
                {
                    writer.Write(identity.Claims.Count());
                    foreach (Claim claim in identity.Claims)
                    {
                        writer.Write(claim.Type);
                        writer.Write(claim.Value);
                    }
                }
                byte[] ticket = Protector(cookie).Protect(buffer.ToArray());
                httpContext.Response.Cookies.Add(new HttpCookie(CookieName(cookie), HttpServerUtility.UrlTokenEncode(ticket)) { HttpOnly = true });
                httpContext.User = new ClaimsPrincipal(identity);
            }
        }

        /// <summary>The identity in the request's sign-in cookie, or null when there is none or it does not unprotect.</summary>
        internal static ClaimsIdentity ReadCookie(HttpContext httpContext, CookieAuthenticationOptions cookie)
        {
            HttpCookie sent = httpContext.Request.Cookies[CookieName(cookie)];
            if (sent == null)
                return null;
            try
            {
                var reader = new BinaryReader(new MemoryStream(Protector(cookie).Unprotect(HttpServerUtility.UrlTokenDecode(sent.Value))));
                var claims = Enumerable.Range(0, reader.ReadInt32()).Select(i => new Claim(reader.ReadString(), reader.ReadString())).ToList();
                return new ClaimsIdentity(claims, cookie.AuthenticationType);
            }
            catch (Exception)
            {
                return null;
            }
        }

        private static string CookieName(CookieAuthenticationOptions cookie)
        {
            return ".AspNet." + cookie.AuthenticationType;
        }

        private static IDataProtector Protector(CookieAuthenticationOptions cookie)
        {
            return new MachineKeyDataProtectionProvider().Create("Microsoft.Owin.Security.Cookies", cookie.AuthenticationType);
        }

        internal void Dispose()
        {
            foreach (IDisposable disposable in environment.Values.OfType<IDisposable>().Reverse())
            {
                disposable.Dispose();
            }
        }
    }

    /// <summary>The OWIN host for the ASP.NET pipeline; registered in Web.config.</summary>
    public class OwinHttpModule : IHttpModule
    {
        private static readonly object startLock = new object();
        private static AppBuilder app;

        public void Init(HttpApplication application)
        {
            lock (startLock)
            {
                if (app == null)
                {
                    app = Start();
                }
            }
            application.BeginRequest += (sender, e) => BeginRequest(((HttpApplication)sender).Context);
            application.AuthenticateRequest += (sender, e) => Authenticate(((HttpApplication)sender).Context);
            application.EndRequest += (sender, e) => EndRequest(((HttpApplication)sender).Context);
        }

        public void Dispose()
        {
        }

        private static AppBuilder Start()
        {
            var builder = new AppBuilder();
            OwinStartupAttribute startup = BuildManager.GetReferencedAssemblies().Cast<Assembly>()
                .Where(a => !a.IsDynamic)
                .SelectMany(a => a.GetCustomAttributes(typeof(OwinStartupAttribute), false))
                .Cast<OwinStartupAttribute>().FirstOrDefault();
            if (startup != null)
            {
                startup.StartupType.GetMethod("Configuration").Invoke(Activator.CreateInstance(startup.StartupType), new object[] { builder });
            }
            return builder;
        }

        private static void BeginRequest(HttpContext context)
        {
            var owinContext = new OwinContext(context, app.Cookie);
            context.Items[typeof(IOwinContext)] = owinContext;
            foreach (Action<IOwinContext> create in app.PerContext)
            {
                create(owinContext);
            }
        }

        private static void Authenticate(HttpContext context)
        {
            ClaimsIdentity identity = app.Cookie == null ? null : OwinContext.ReadCookie(context, app.Cookie);
            context.User = identity != null ? new ClaimsPrincipal(identity) : new GenericPrincipal(new GenericIdentity(""), new string[0]);
        }

        /// <summary>Sends a 401 to the login page with the requested URL, and disposes the per-context objects.</summary>
        private static void EndRequest(HttpContext context)
        {
            if (context.Response.StatusCode == 401 && app.Cookie != null && app.Cookie.LoginPath.Value != null)
            {
                context.Response.ClearContent();
                context.Response.StatusCode = 302;
                context.Response.RedirectLocation = app.Cookie.LoginPath.Value + "?ReturnUrl=" + HttpUtility.UrlEncode(context.Request.RawUrl);
            }
            var owinContext = context.Items[typeof(IOwinContext)] as OwinContext;
            if (owinContext != null)
            {
                owinContext.Dispose();
            }
        }
    }
}
