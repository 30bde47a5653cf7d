// Stand-in for the Muneris SDK: Muneris.Muneris (callback registry, cargo) and Muneris.ReferenceManager.
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Muneris
{
    /// <summary>
    /// Entry of the SDK. There is no Muneris server here: the cargo is empty and nothing arrives on its own.
    /// Callback objects registered with AddCallback receive what the stand-in delivers through the interfaces
    /// they implement (VirtualStore.IVirtualStoreCallback, Takeover.ITakeoverCallback, BannerAd.IBannerAdCallback,
    /// Messages.IMessagesCallback).
    /// </summary>
    public class Muneris
    {
        private static readonly Muneris mInstance = new Muneris();
        private static readonly List<object> mCallbacks = new List<object>();

        public static Muneris Instance { get { return mInstance; } }

        public static void AddCallback(object callback)
        {
            if (callback != null && !mCallbacks.Contains(callback)) mCallbacks.Add(callback);
        }

        /// <summary>The registered callbacks that implement <typeparamref name="T"/> (a copy, safe to deliver over).</summary>
        public static List<T> CallbacksOf<T>() where T : class
        {
            List<T> list = new List<T>();
            foreach (object o in mCallbacks) { T t = o as T; if (t != null) list.Add(t); }
            return list;
        }

        /// <summary>Server-side configuration values; none without a server.</summary>
        public Hashtable GetCargo()
        {
            return new Hashtable();
        }

        /// <summary>Test helper: forgets callbacks, recorded events/banner calls/purchases and pending answers.</summary>
        public static void Reset()
        {
            mCallbacks.Clear();
            AppEvent.AppEvents.Reported.Clear();
            BannerAd.BannerAds.Calls.Clear();
            Takeover.Takeovers.ShowBuiltinUI = false;
            VirtualStore.VirtualStore.Clear();
        }

        internal static void Log(string text)
        {
            Debug.Log("[Muneris] " + text);
        }
    }

    public class ReferenceManager
    {
        private static readonly ReferenceManager mInstance = new ReferenceManager();

        public static ReferenceManager INSTANCE { get { return mInstance; } }

        /// <summary>The Android activity; there is none off-device.</summary>
        public AndroidJavaObject CurrentActivity { get { return null; } }
    }
}
