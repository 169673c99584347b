/*
 * Relays this object's collision callbacks to ParentObj by invoking the method named FuncName
 * through SendMessage, with enter, exit and stay each switched on by its own flag.
 */
using UnityEngine;

public class ChildColliderManager : MonoBehaviour {

	public GameObject ParentObj;
	public string FuncName;
	
	public bool Check_Enter;
	public bool Check_Exit;
	public bool Check_Stay;
	
	// Update is called once per frame
	void Update () {
	
	}
	
	// 接触
	void OnCollisionEnter(Collision collision)
	{
		if(!Check_Enter) { return; }
		Debug.Log (FuncName);
		ParentObj.SendMessage(FuncName, collision);
	}
	
	// 接触やめ
	void OnCollisionExit(Collision collision)
	{
		if(!Check_Exit) { return; }
		ParentObj.SendMessage(FuncName, collision);
	}

	// 接触している
	void OnCollisionStay(Collision collision)
	{
		if(!Check_Stay) { return; }
		ParentObj.SendMessage(FuncName, collision);
	}
}
