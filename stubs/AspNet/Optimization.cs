// Stand-in for System.Web.Optimization (Microsoft.AspNet.Web.Optimization), which is not served
// here: bundles are lists of files, rendered one <script> tag per existing file, as with
// optimizations off.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Web;

namespace System.Web.Optimization
{
    public class Bundle
    {
        public Bundle(string virtualPath)
        {
            Path = virtualPath;
        }

        public string Path { get; private set; }

        internal List<string> Files { get; } = new List<string>();

        public virtual Bundle Include(params string[] virtualPaths)
        {
            Files.AddRange(virtualPaths);
            return this;
        }
    }

    public class ScriptBundle : Bundle
    {
        public ScriptBundle(string virtualPath) : base(virtualPath)
        {
        }
    }

    public class BundleCollection
    {
        private readonly Dictionary<string, Bundle> bundles = new Dictionary<string, Bundle>(StringComparer.OrdinalIgnoreCase);

        public void Add(Bundle bundle)
        {
            bundles[bundle.Path] = bundle;
        }

        internal Bundle GetBundleFor(string virtualPath)
        {
            Bundle bundle;
            return bundles.TryGetValue(virtualPath, out bundle) ? bundle : null;
        }
    }

    public static class BundleTable
    {
        public static BundleCollection Bundles { get; } = new BundleCollection();
    }

    public static class Scripts
    {
        /// <summary>One script tag for each file of the named bundles (or the named file) that exists.</summary>
        public static IHtmlString Render(params string[] paths)
        {
            var html = new System.Text.StringBuilder();
            foreach (string path in paths)
            {
                Bundle bundle = BundleTable.Bundles.GetBundleFor(path);
                foreach (string file in bundle == null ? new[] { path } : bundle.Files.ToArray())
                {
                    foreach (string found in Resolve(file))
                    {
                        html.AppendFormat("<script src=\"{0}\"></script>\r\n", HttpUtility.HtmlAttributeEncode(VirtualPathUtility.ToAbsolute(found)));
                    }
                }
            }
            return new HtmlString(html.ToString());
        }

        private static IEnumerable<string> Resolve(string virtualPath)
        {
            string physical = HttpContext.Current.Server.MapPath(virtualPath.Replace("*", ""));
            if (!virtualPath.Contains("*"))
            {
                return File.Exists(physical) ? new[] { virtualPath } : new string[0];
            }
            string folder = virtualPath.Substring(0, virtualPath.LastIndexOf('/') + 1);
            string physicalFolder = HttpContext.Current.Server.MapPath(folder);
            if (!Directory.Exists(physicalFolder))
            {
                return new string[0];
            }
            string pattern = virtualPath.Substring(folder.Length);
            return Directory.GetFiles(physicalFolder, pattern).OrderBy(f => f, StringComparer.Ordinal)
                .Select(f => folder + System.IO.Path.GetFileName(f));
        }
    }
}
