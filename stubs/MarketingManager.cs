// Stand-in for the ad service: it shows no ad and hands straight back to the caller.
using System;
using System.Collections.Generic;

public class MarketingManager
{
	public enum MarketingAdType
	{
		Mobilecore
	}

	private static MarketingManager s_instance;

	public static MarketingManager GetInstance()
	{
		if (s_instance == null) s_instance = new MarketingManager();
		return s_instance;
	}

	public void ShowInterstitial(Action onClosed, List<MarketingAdType> markets)
	{
		if (onClosed != null) onClosed();
	}
}
