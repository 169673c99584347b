// Stand-in for the Google Play billing plug-in: no store here, so every purchase is answered unpaid (failed);
// only a test's own call to answerPaidForTest makes it answer paid.
using System;
using UnityEngine;

public static class GoogleIAB
{
	public static event Action<string> purchaseSucceededEvent;	// product id
	public static event Action<string> purchaseFailedEvent;		// reason
	static bool answerPaid;

	internal static void Reset()
	{
		purchaseSucceededEvent = null;
		purchaseFailedEvent = null;
		answerPaid = false;
	}

	public static void answerPaidForTest(bool paid) { answerPaid = paid; }

	public static void init(string publicKey) { }
	public static void enableLogging(bool shouldEnable) { }
	public static void setAutoVerifySignatures(bool shouldVerify) { }
	public static void queryInventory(string[] skus) { }
	public static void unbindService() { }

	public static void purchaseProduct(string sku)
	{
		Debug.Log("GoogleIAB purchase " + sku + (answerPaid ? " paid" : " unpaid"));
		if(answerPaid) {
			if(purchaseSucceededEvent != null) { purchaseSucceededEvent(sku); }
		}
		else if(purchaseFailedEvent != null) {
			purchaseFailedEvent("unpaid");
		}
	}
}
