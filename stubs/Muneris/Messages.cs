// Stand-in for the Muneris SDK: Muneris.Messages (offer-wall credits and server text messages); no server sends any.
namespace Muneris.Messages
{
    public interface IMessagesCallback
    {
        void OnCreditsReceived(int coins, int gems, string message);
        void OnTextMessageReceived(string message);
    }

    public static class Messages
    {
        /// <summary>Test-only: only a test's own call delivers credits (there is no offer server).</summary>
        public static void DeliverTestCredits(int coins, int gems, string msg)
        {
            global::Muneris.Muneris.Log("test credits: " + coins + " coins, " + gems + " gems");
            foreach (IMessagesCallback cb in global::Muneris.Muneris.CallbacksOf<IMessagesCallback>())
                cb.OnCreditsReceived(coins, gems, msg);
        }

        /// <summary>Test-only: only a test's own call delivers a text message.</summary>
        public static void DeliverTestTextMessage(string message)
        {
            global::Muneris.Muneris.Log("test text message: " + message);
            foreach (IMessagesCallback cb in global::Muneris.Muneris.CallbacksOf<IMessagesCallback>())
                cb.OnTextMessageReceived(message);
        }
    }
}
