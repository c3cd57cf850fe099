// Stand-in for the ad service the game calls: it shows no ad and prints one line a call.
using System;

public static class AdsScript {
	public static void ShowAdmob() { Show("ShowAdmob"); }
	public static void ShowCenterBanner() { Show("ShowCenterBanner"); }
	public static void RemoveCenterBanner() { Show("RemoveCenterBanner"); }
	public static void ShowBottomRightBanner() { Show("ShowBottomRightBanner"); }
	public static void RemoveBottomRightBanner() { Show("RemoveBottomRightBanner"); }
	public static void RemoveTopRightBanner() { Show("RemoveTopRightBanner"); }
	public static void ShowAdOnLevelCompleteOrPause() { Show("ShowAdOnLevelCompleteOrPause"); }
	static void Show(string call) { Console.WriteLine("AdsScript." + call); }
}
