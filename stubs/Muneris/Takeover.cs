// Stand-in for the Muneris SDK: Muneris.Takeover (full-screen ads); no ad server, so no takeover ever loads.
namespace Muneris.Takeover
{
    public class TakeoverEvent
    {
        private readonly string mEvent;
        public TakeoverEvent(string eventName) { mEvent = eventName; }
        public string Event { get { return mEvent; } }
    }

    public interface ITakeoverCallback
    {
        void OnTakeoverRequestStart(TakeoverEvent e);
        void OnTakeoverLoaded(TakeoverEvent e);
        void OnTakeoverDismissed(TakeoverEvent e);
    }

    public static class Takeovers
    {
        public static bool ShowBuiltinUI { get; set; }

        /// <summary>Always false: there is no ad server to hold a takeover for <paramref name="eventName"/>.</summary>
        public static bool HasTakeover(string eventName)
        {
            return false;
        }
    }
}
