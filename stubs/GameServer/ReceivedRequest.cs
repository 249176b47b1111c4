// Stand-in for the game's server: one request it was sent, by name (the page without ".php", e.g. "reportevent") with its form fields.
using System.Collections.Generic;

namespace StandIns
{
    public sealed class ReceivedRequest
    {
        public string Name { get; }
        public IReadOnlyDictionary<string, string> Fields { get; }

        public ReceivedRequest(string name, IReadOnlyDictionary<string, string> fields) { Name = name; Fields = fields; }

        public string this[string field] { get { return Fields.TryGetValue(field, out string value) ? value : null; } }

        public override string ToString() { return Name + " " + string.Join("&", Fields); }
    }
}
