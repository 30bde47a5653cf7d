using Muneris.BannerAd;
using Muneris.Messages;
using Muneris.Takeover;
using Muneris.VirtualStore;

/// <summary>
/// The game's Muneris callback: store answers and takeover events go to M3Wrapper, offer credits
/// and server messages wait in UserProfileManager until M3Wrapper grants or shows them.
/// </summary>
public class M3Callback : IVirtualStoreCallback, ITakeoverCallback, IBannerAdCallback, IMessagesCallback {
	/// <summary>
	/// The loaded banner, null until one arrives.
	/// </summary>
	public BannerAdResponse BannerAdResponse { get; private set; }

	public void OnPurchaseSucceeded(string productId) {
		Manager.M3Wrapper.onPurchaseSucceeded(productId);
	}

	public void OnPurchaseFailed(string productId, string reason) {
		Manager.M3Wrapper.onPurchaseFailed(productId, reason);
	}

	public void OnPurchaseCancelled(string productId) {
		Manager.M3Wrapper.onPurchaseCancelled(productId);
	}

	public void OnTakeoverRequestStart(TakeoverEvent e) {
		Manager.M3Wrapper.OnTakeoverRequestStart(e);
	}

	public void OnTakeoverLoaded(TakeoverEvent e) {
		Manager.M3Wrapper.OnTakeoverLoaded(e);
	}

	public void OnTakeoverDismissed(TakeoverEvent e) {
		Manager.M3Wrapper.OnTakeoverDismissed(e);
	}

	public void OnBannerAdLoaded(BannerAdResponse response) {
		BannerAdResponse = response;
	}

	/// <summary>
	/// Credits add up until granted; the last message is kept.
	/// </summary>
	public void OnCreditsReceived(int coins, int gems, string message) {
		UserProfileManager userProfileMgr = Manager.UserProfileManager;
		userProfileMgr.CachedCoins += coins;
		userProfileMgr.CachedGems += gems;
		userProfileMgr.CachedMsg = message;
	}

	public void OnTextMessageReceived(string message) {
		Manager.UserProfileManager.CachedTextMsg = message;
	}
}
