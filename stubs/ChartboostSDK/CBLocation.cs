// Stand-in for Chartboost's CBLocation: a named place in the app where an ad may show.
using System.Collections.Generic;

namespace ChartboostSDK
{
    public sealed class CBLocation
    {
        private static readonly Dictionary<string, CBLocation> byName = new Dictionary<string, CBLocation>();
        private readonly string name;

        private CBLocation(string name) { this.name = name; byName[name] = this; }

        public static readonly CBLocation Default = new CBLocation("Default");
        public static readonly CBLocation HomeScreen = new CBLocation("Home Screen");

        public static CBLocation locationFromName(string name)
        {
            CBLocation location;
            return byName.TryGetValue(name, out location) ? location : new CBLocation(name);
        }

        public override string ToString() { return name; }
    }
}
