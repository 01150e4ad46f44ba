// A stand-in for WMI, which only Windows serves. Its repository is the folder named by the
// environment variable WMI_REPOSITORY (the current folder when unset): the namespace
// \\.\root\a\b is its sub-folder root/a/b, the class named after FROM in a query is the file
// of that name there, and each non-blank line of that file is one instance, Name=Value pairs
// split by ';'. Values stay strings.
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;

namespace System.Management
{
    public class ManagementScope
    {
        internal readonly string Folder;

        public ManagementScope(string path)
        {
            var repository = Environment.GetEnvironmentVariable("WMI_REPOSITORY") ?? ".";
            // \\.\root\a\b: the machine comes first, then the namespace
            Folder = Path.Combine(new[] { repository }.Concat(path.TrimStart('\\').Split('\\').Skip(1)).ToArray());
        }

        public void Connect()
        {
            if (!Directory.Exists(Folder))
                throw new DirectoryNotFoundException("Invalid namespace: " + Folder);
        }
    }

    public class ManagementObjectSearcher
    {
        private readonly string className;

        public ManagementScope Scope { get; set; }

        public ManagementObjectSearcher(string query)
        {
            className = Regex.Match(query, @"\bFROM\s+(\w+)", RegexOptions.IgnoreCase).Groups[1].Value;
        }

        public ManagementObject[] Get()
        {
            return File.ReadAllLines(Path.Combine(Scope.Folder, className))
                .Where(line => line.Trim() != "")
                .Select(line => new ManagementObject(line))
                .ToArray();
        }
    }

    public class ManagementObject
    {
        private readonly Dictionary<string, string> properties = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);

        internal ManagementObject(string line)
        {
            foreach (var pair in line.Split(';').Where(pair => pair.Contains("=")))
            {
                var equals = pair.IndexOf('=');
                properties[pair.Substring(0, equals).Trim()] = pair.Substring(equals + 1).Trim();
            }
        }

        public object this[string name]
        {
            get
            {
                string value;
                // A missing property gives null here, unlike WMI, which throws; values also stay
                // strings where WMI returns typed values.
                return properties.TryGetValue(name, out value) ? value : null;
            }
        }
    }
}
