// Stand-in for the analytics SDK, written for this project: events are not sent anywhere; each one is
// reported as a line through the engine stand-in's output and kept in a list that tests can read.
using System.Collections.Generic;
using System.Globalization;
using System.Text;

namespace Firebase.Analytics
{
    public class Parameter
    {
        public readonly string Name;
        public readonly object Value;

        public Parameter(string name, string value) { Name = name; Value = value; }
        public Parameter(string name, long value) { Name = name; Value = value; }
        public Parameter(string name, double value) { Name = name; Value = value; }

        public override string ToString()
        {
            string v = Value is double d ? d.ToString("G7", CultureInfo.InvariantCulture)
                : System.Convert.ToString(Value, CultureInfo.InvariantCulture);
            return Name + "=" + v;
        }
    }

    public static class FirebaseAnalytics
    {
        // Standard event and parameter names (the ones the scripts use).
        public const string EventTutorialBegin = "tutorial_begin";
        public const string EventTutorialComplete = "tutorial_complete";
        public const string EventEarnVirtualCurrency = "earn_virtual_currency";
        public const string EventSpendVirtualCurrency = "spend_virtual_currency";
        public const string ParameterItemName = "item_name";
        public const string ParameterValue = "value";
        public const string ParameterVirtualCurrencyName = "virtual_currency_name";

        // Every event and user property, one line each as reported (without the "analytics: " prefix).
        // Only tests clear it.
        public static readonly List<string> Logged = new List<string>();

        public static void LogEvent(string name) => LogEvent(name, new Parameter[0]);

        public static void LogEvent(string name, params Parameter[] parameters)
        {
            var sb = new StringBuilder(name);
            if (parameters != null)
                foreach (var p in parameters) sb.Append(' ').Append(p);
            Record(sb.ToString());
        }

        public static void SetUserProperty(string name, string property) =>
            Record("user property " + name + "=" + property);

        private static void Record(string line)
        {
            lock (Logged) Logged.Add(line);
            UnityEngine.Debug.Log("analytics: " + line);
        }
    }
}
