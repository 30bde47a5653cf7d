// Stand-in for the Muneris SDK: Muneris.AppEvent.AppEvents (analytics events and ad/offer triggers).
using System.Collections;
using System.Collections.Generic;

namespace Muneris.AppEvent
{
    public static class AppEvents
    {
        public class Record
        {
            public readonly string Name;
            public readonly Hashtable Parameters;
            public Record(string name, Hashtable parameters) { Name = name; Parameters = parameters; }
        }

        /// <summary>Every reported event, in order (tests read this).</summary>
        public static readonly List<Record> Reported = new List<Record>();

        public static void Report(string eventName)
        {
            Report(eventName, null);
        }

        /// <summary>Records and logs the event. No ad, offer wall or support screen opens: there is no server.</summary>
        public static void Report(string eventName, Hashtable parameters)
        {
            Reported.Add(new Record(eventName, parameters));
            string text = "AppEvent '" + eventName + "'";
            if (parameters != null)
                foreach (DictionaryEntry e in parameters) text += " " + e.Key + "=" + e.Value;
            global::Muneris.Muneris.Log(text);
        }
    }
}
