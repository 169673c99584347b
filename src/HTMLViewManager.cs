/*
 * Drives the WebMediator web view: Init installs it before use, ActivateWebView loads a URL,
 * applies the margins and shows it, and HideViewer hides it.
 */
using UnityEngine;

/// <summary>
/// ホームページ表示管理(Webビュアープラグイン).
/// </summary>
public class HTMLViewManager : MonoBehaviour {

	public void Init()
	{
		WebMediator.Install();
	}

	// 指定URLを余白付きで表示
	public void ActivateWebView(string url, int left, int top, int right, int bottom)
	{
		WebMediator.LoadUrl(url);
		WebMediator.SetMargin(left, top, right, bottom);
		WebMediator.SetVisibility(true);
	}

	// 閉じたら情報ボタンを戻す
	public void HideViewer()
	{
		WebMediator.SetVisibility(false);
		SystemEngine.Instance.InfoBtnShow();
	}
}
