using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;

/// <summary>
/// Game-wide ads, kept across scenes. No ad network is part of this project: each banner or
/// interstitial that would show, or hide, is printed as one line through Debug.Log. Plus edition
/// shows none.
/// </summary>
public class SuperManagerAds : MonoBehaviour
{
	bool isTopBannerShown;
	bool isBotBannerShown;
	bool isAdsDestroyed;

	static SuperManagerAds _instance;

	public static SuperManagerAds instance
	{
		get{ return _instance; }
	}

	public void showTopBanner()
	{
		if (isAdsDestroyed || isTopBannerShown)
			return;

		isTopBannerShown = true;
		Debug.Log("Ad: top banner shown");
	}

	public void hideTopBanner()
	{
		if (!isTopBannerShown)
			return;

		isTopBannerShown = false;
		Debug.Log("Ad: top banner hidden");
	}

	public void showBotBanner()
	{
		if (isAdsDestroyed || isBotBannerShown)
			return;

		isBotBannerShown = true;
		Debug.Log("Ad: bottom banner shown");
	}

	public void hideBotBanner()
	{
		if (!isBotBannerShown)
			return;

		isBotBannerShown = false;
		Debug.Log("Ad: bottom banner hidden");
	}

	public void showInterstitial(int percent)
	{
		if (isAdsDestroyed)
			return;

		if (Random.Range(0, 100) < percent)
			Debug.Log("Ad: interstitial shown");
	}

	public void destroyAllAds()
	{
		hideTopBanner();
		hideBotBanner();
		isAdsDestroyed = true;
	}

	void Start()
	{
		if (_instance == null)
		{
			_instance = this;
			DontDestroyOnLoad(gameObject);

			if (ObscuredPrefs.GetString(MyStringKey.save_isPlusEdition, "0") == "1^*)$ad$4Dj9_llIIlllIllIIl34S")
				destroyAllAds();
		}
		else
		{
			Destroy(gameObject);
		}
	}
}
