// Stand-in for the web-view plug-in: no browser; it keeps the URL and whether the view shows, and prints the URL
// when shown.
using UnityEngine;

public static class WebMediator
{
	static string url;
	static bool visible;

	public static void Install() { url = null; visible = false; }
	public static void LoadUrl(string address) { url = address; }
	public static void SetMargin(int left, int top, int right, int bottom) { }
	public static bool IsVisible() { return visible; }

	public static void SetVisibility(bool state)
	{
		visible = state;
		if(state) { Debug.Log("WebView " + url); }
	}
}
