/*
 * Adds game funds for store purchases: PurchaseProduct passes a PRODUCT_ID to SystemEngine, and
 * the GoogleIAB success event maps the returned store id to an amount, adds it through UserManager
 * and tells GameMainManager; a failure only tells GameMainManager.
 */
using UnityEngine;

/// <summary>
/// 課金管理. 課金プラグインの購入結果を受けて資金を加算する.
/// </summary>
public class AccountingManager : MonoBehaviour {

	public enum PRODUCT_ID
	{
		Gold_1000 = 0,
		Gold_3000,
		Gold_5000,
	}

	// ストアの商品ID(PRODUCT_ID順)
	public static string[] ProductIDList = { "gold_1000", "gold_3000", "gold_5000" };
	// 商品ごとの加算資金(PRODUCT_ID順)
	private int[] AddFundList = { 1000, 3000, 5000 };

	// ストアの公開鍵(空で配布する)
	[SerializeField] private string PublicKey;

	protected static AccountingManager instance;
	public static AccountingManager Instance {
		get {
			if(instance == null) {
				instance = (AccountingManager)FindObjectOfType(typeof(AccountingManager));
				if(instance == null) {
					SystemEngine.Instance.LogError("AccountingManager Instance Error");
				}
			}
			return instance;
		}
	}

	/// <summary>
	/// Handlers are attached here and removed in OnDisable, so disabling and re-enabling the
	/// component never leaves a handler registered twice.
	/// </summary>
	void OnEnable()
	{
		GoogleIAB.purchaseSucceededEvent += OnPurchaseSucceeded;
		GoogleIAB.purchaseFailedEvent += OnPurchaseFailed;
	}

	void OnDisable()
	{
		GoogleIAB.purchaseSucceededEvent -= OnPurchaseSucceeded;
		GoogleIAB.purchaseFailedEvent -= OnPurchaseFailed;
	}

	public string GetPublicKey()
	{
		return PublicKey;
	}

	// 商品購入
	public void PurchaseProduct(PRODUCT_ID id)
	{
		SystemEngine.PurchaseChapture(id);
	}

	// 購入成功
	private void OnPurchaseSucceeded(string productID)
	{
		// IndexOf gives the id's position in ProductIDList, which picks the same slot of
		// AddFundList: "gold_3000" is at 1, so 3000 is added.
		UserManager.Instance.AddFundData(AddFundList[System.Array.IndexOf(ProductIDList, productID)]);
		GameMainManager.Instance.OnAccountingSuccess();
	}

	// 購入失敗
	private void OnPurchaseFailed(string error)
	{
		GameMainManager.Instance.OnAccountingError();
	}
}
