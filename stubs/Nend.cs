// Stand-in for the Nend ad SDK: the icon and the banner print that the ad shows or hides and keep it; no ads.
using UnityEngine;

public class NendAdIcon : MonoBehaviour
{
	bool shown;
	public void Show() { shown = true; Debug.Log("NendAdIcon show"); }
	public void Hide() { shown = false; Debug.Log("NendAdIcon hide"); }
	internal override string Describe() { return shown ? "ad icon shown" : "ad icon hidden"; }
}

public class NendAdBanner : MonoBehaviour
{
	public static NendAdBanner Instance { get; private set; }
	bool shown;
	void Awake() { Instance = this; }
	public void Show() { shown = true; Debug.Log("NendAdBanner show"); }
	public void Hide() { shown = false; Debug.Log("NendAdBanner hide"); }
	internal override string Describe() { return shown ? "ad banner shown" : "ad banner hidden"; }
}
