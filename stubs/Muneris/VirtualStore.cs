// Stand-in for the Muneris SDK: Muneris.VirtualStore (in-app billing); every purchase answers unpaid.
using System.Collections.Generic;
using UnityEngine;

namespace Muneris.VirtualStore
{
    public interface IVirtualStoreCallback
    {
        void OnPurchaseSucceeded(string productId);
        void OnPurchaseFailed(string productId, string reason);
        void OnPurchaseCancelled(string productId);
    }

    /// <summary>
    /// Billing. There is no store on this machine: about <see cref="AnswerDelay"/> seconds of game time after
    /// Purchase (unscaled time, counted by the frame loop) every registered IVirtualStoreCallback
    /// gets OnPurchaseFailed(productId, <see cref="UnpaidReason"/>). Nothing here makes a purchase succeed by itself.
    /// </summary>
    public static class VirtualStore
    {
        public const float AnswerDelay = 1f;
        public const string UnpaidReason = "unpaid: no store on this machine";

        /// <summary>Every product id passed to Purchase, in order (tests read this).</summary>
        public static readonly List<string> Purchases = new List<string>();
        public static readonly List<string[]> Queries = new List<string[]>();

        private class Pending { public string ProductId; public float TimeLeft; }
        private static readonly List<Pending> mPending = new List<Pending>();
        private static StoreRunner mRunner;

        public static void Purchase(string productId)
        {
            Purchases.Add(productId);
            global::Muneris.Muneris.Log("VirtualStore.Purchase " + productId + " (no store: will fail unpaid)");
            mPending.Add(new Pending { ProductId = productId, TimeLeft = AnswerDelay });
            if (mRunner == null)
            {
                GameObject go = new GameObject("~MunerisVirtualStore");
                Object.DontDestroyOnLoad(go);
                mRunner = go.AddComponent<StoreRunner>();
            }
        }

        public static void QueryProducts(string[] productIds)
        {
            Queries.Add(productIds);
            global::Muneris.Muneris.Log("VirtualStore.QueryProducts " + (productIds == null ? "" : string.Join(",", productIds)));
        }

        /// <summary>Test-only: ONLY a test's own call. Makes the purchase of <paramref name="productId"/> succeed
        /// (OnPurchaseSucceeded on every callback) and drops its pending unpaid answer.</summary>
        public static void DeliverTestPurchase(string productId)
        {
            int i = mPending.FindIndex(p => p.ProductId == productId);
            if (i >= 0) mPending.RemoveAt(i);
            global::Muneris.Muneris.Log("VirtualStore test purchase delivered: " + productId);
            foreach (IVirtualStoreCallback cb in global::Muneris.Muneris.CallbacksOf<IVirtualStoreCallback>())
                cb.OnPurchaseSucceeded(productId);
        }

        internal static void Tick(float dt)
        {
            List<Pending> due = new List<Pending>();
            foreach (Pending p in mPending) { p.TimeLeft -= dt; if (p.TimeLeft <= 0f) due.Add(p); }
            foreach (Pending p in due)
            {
                mPending.Remove(p);
                global::Muneris.Muneris.Log("VirtualStore purchase failed: " + p.ProductId + " (" + UnpaidReason + ")");
                foreach (IVirtualStoreCallback cb in global::Muneris.Muneris.CallbacksOf<IVirtualStoreCallback>())
                    cb.OnPurchaseFailed(p.ProductId, UnpaidReason);
            }
        }

        internal static void Clear()
        {
            Purchases.Clear();
            Queries.Clear();
            mPending.Clear();
        }
    }

    /// <summary>Hidden frame-loop driver of the delayed store answers.</summary>
    internal class StoreRunner : MonoBehaviour
    {
        private void Update()
        {
            VirtualStore.Tick(Time.unscaledDeltaTime);
        }
    }
}
