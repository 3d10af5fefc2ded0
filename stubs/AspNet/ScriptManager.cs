// Stand-in for the ScriptManager.ScriptResourceMapping members of System.Web.Extensions, which
// Mono's System.Web.Extensions lacks: definitions are kept by name.
using System;
using System.Collections.Generic;

namespace System.Web.UI
{
    public class ScriptResourceDefinition
    {
        public string Path { get; set; }

        public string DebugPath { get; set; }
    }

    public class ScriptResourceMapping
    {
        private readonly Dictionary<string, ScriptResourceDefinition> definitions = new Dictionary<string, ScriptResourceDefinition>();

        public void AddDefinition(string name, ScriptResourceDefinition definition)
        {
            definitions[name] = definition;
        }
    }

    public static class ScriptManager
    {
        public static ScriptResourceMapping ScriptResourceMapping { get; } = new ScriptResourceMapping();
    }
}
