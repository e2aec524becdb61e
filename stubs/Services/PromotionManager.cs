// Stand-in for the game's ads and cross-promotion manager around the W3i offer-wall network: no ad network here, so
// each request is logged, and ShowPromo shows nothing.
using UnityEngine;

public class PromotionManager : MonoBehaviour {
	public static PromotionManager Instance;
	public bool W3IEnable;

	void Awake() {
		Instance = this;
	}

	public void Initialize() {
		Debug.Log("PromotionManager stand-in: initialize (offer wall " + (W3IEnable ? "enabled" : "disabled") + ")");
	}

	public void GetAndCacheOffers() {
		Debug.Log("PromotionManager stand-in: fetch and cache offers");
	}

	public void ReportW3IAction() {
		Debug.Log("PromotionManager stand-in: report offer-wall action");
	}

	public void W3IShowOfferWall() {
		Debug.Log("PromotionManager stand-in: show offer wall");
	}

	public void W3IShowInterstitial() {
		Debug.Log("PromotionManager stand-in: show interstitial");
	}

	// Returns whether a promotion was shown: never here.
	public bool ShowPromo() {
		Debug.Log("PromotionManager stand-in: no promotion to show");
		return false;
	}
}
