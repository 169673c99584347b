/*
 * Relays tk2dButton events to CallObject by method name through two handler sets, both hooked onto
 * ButtonObj in Start. The first set sends the shared FunctionName, bare or with ScriptSwitchNum
 * parsed to an int. The second runs only while Advanced_Mode is true and sends the per-event
 * OnPressed_, OnDown_, OnUp_ or OnAuteFire_ name and argument. Both sets obey the same Check_
 * flags, so with Advanced_Mode on, one button event can send two messages.
 */
using UnityEngine;

public class tk2dBtnManagerEx : MonoBehaviour {

	public tk2dButton ButtonObj        = null;
	public bool       Check_Pressed    = false;
	public bool       Check_Down       = false;
	public bool       Check_Up         = false;
	public bool       Check_AuteFire   = false;
	public GameObject CallObject;
	public string     FunctionName;
	public string     ScriptSwitchNum;
	public bool		  NoArgument;
	
	/// <summary>
	/// Advanced_Mode adds the per-event messages on top of the shared one rather than replacing it,
	/// because the first handler set never reads this flag.
	/// </summary>
	public bool       Advanced_Mode         = false;

	public string		OnPressed_FunctionName;				//!< ボタンで呼び出される関数の名前
	/// <summary>
	/// Parsed with int.Parse each time the second Pressed handler sends with an argument; a
	/// non-numeric value throws a FormatException.
	/// </summary>
	public string		OnPressed_ScriptSwitchNum;			//!< AssetManagerにアタッチしているスクリプトで使うスイッチ番号を文字列で指定する 
	public bool			OnPressed_NoArgument;				//!< 引数なしかの指定のフラグ

	public string		OnDown_FunctionName;				//!< ボタンで呼び出される関数の名前
	public string		OnDown_ScriptSwitchNum;				//!< AssetManagerにアタッチしているスクリプトで使うスイッチ番号を文字列で指定する 
	public bool			OnDown_NoArgument;					//!< 引数なしかの指定のフラグ

	public string		OnUp_FunctionName;					//!< ボタンで呼び出される関数の名前
	public string		OnUp_ScriptSwitchNum;				//!< AssetManagerにアタッチしているスクリプトで使うスイッチ番号を文字列で指定する 
	public bool			OnUp_NoArgument;					//!< 引数なしかの指定のフラグ

	public string		OnAuteFire_FunctionName;			//!< ボタンで呼び出される関数の名前
	public string		OnAuteFire_ScriptSwitchNum;			//!< AssetManagerにアタッチしているスクリプトで使うスイッチ番号を文字列で指定する 
	public bool			OnAuteFire_NoArgument;				//!< 引数なしかの指定のフラグ
	
	void Start()
	{
		// ButtonObj must be assigned before Start; a null reference throws here and no handler is
		// attached.
		ButtonObj.ButtonAutoFireEvent += HandleButtonObjButtonAutoFireEvent;
		ButtonObj.ButtonUpEvent       += HandleButtonObjButtonUpEvent;
		ButtonObj.ButtonDownEvent     += HandleButtonObjButtonDownEvent;  
		ButtonObj.ButtonPressedEvent  += HandleButtonObjButtonPressedEvent;

		// These are added after the first set, so each event calls them second: with Advanced_Mode
		// and Check_Down on, FunctionName "A" and OnDown_FunctionName "B", a down event sends A
		// and then B. If the first handler throws, for example from int.Parse, the second is not
		// called for that event.
		ButtonObj.ButtonAutoFireEvent += HandleButtonObjButtonAutoFireExEvent;
		ButtonObj.ButtonUpEvent       += HandleButtonObjButtonUpExEvent;
		ButtonObj.ButtonDownEvent     += HandleButtonObjButtonDownExEvent;  
		ButtonObj.ButtonPressedEvent  += HandleButtonObjButtonPressedExEvent;

	}
	
	private void HandleButtonObjButtonPressedEvent (tk2dButton source)
	{
		if(Check_Pressed == false)
		{
			return;
		}
		if(CallObject)
		{
			if(NoArgument)
			{
				CallObject.SendMessage(FunctionName);
			}
			else
			{
				CallObject.SendMessage(FunctionName, (int.Parse(ScriptSwitchNum)) );
			}
		}
	}
	
	private void HandleButtonObjButtonDownEvent (tk2dButton source)
	{
		if(Check_Down == false)
		{
			return;
		}
		if(CallObject)
		{
			if(NoArgument)
			{
				CallObject.SendMessage(FunctionName);
			}
			else
			{
				CallObject.SendMessage(FunctionName, (int.Parse(ScriptSwitchNum)) );
			}
		}
	}
	
	private void HandleButtonObjButtonUpEvent (tk2dButton source)
	{
		if(Check_Up == false)
		{
			return;
		}
		if(CallObject)
		{
			if(NoArgument)
			{
				CallObject.SendMessage(FunctionName);
			}
			else
			{
				CallObject.SendMessage(FunctionName, (int.Parse(ScriptSwitchNum)) );
			}
		}
	}
	
	private void HandleButtonObjButtonAutoFireEvent (tk2dButton source)
	{
		if(Check_AuteFire == false)
		{
			return;
		}
		if(CallObject)
		{
			if(NoArgument)
			{
				CallObject.SendMessage(FunctionName);
			}
			else
			{
				CallObject.SendMessage(FunctionName, (int.Parse(ScriptSwitchNum)) );
			}
		}
	}


	//====================================================================
	private void HandleButtonObjButtonPressedExEvent (tk2dButton source)
	{
		// Advanced_Mode is checked before Check_Pressed, so turning it off silences only this set
		// and leaves the shared message in place.
		if(Advanced_Mode == false)
		{
			return;
		}
		if(Check_Pressed == false)
		{
			return;
		}
		if(CallObject)
		{
			if(OnPressed_NoArgument)
			{
				CallObject.SendMessage(OnPressed_FunctionName);
			}
			else
			{
				CallObject.SendMessage(OnPressed_FunctionName, (int.Parse(OnPressed_ScriptSwitchNum)) );
			}
		}
	}
	
	private void HandleButtonObjButtonDownExEvent (tk2dButton source)
	{
		if(Advanced_Mode == false)
		{
			return;
		}
		if(Check_Down == false)
		{
			return;
		}
		if(CallObject)
		{
			if(OnDown_NoArgument)
			{
				CallObject.SendMessage(OnDown_FunctionName);
			}
			else
			{
				// OnDown_ScriptSwitchNum is parsed only on this path, so it can stay empty while
				// OnDown_NoArgument is true.
				CallObject.SendMessage(OnDown_FunctionName, (int.Parse(OnDown_ScriptSwitchNum)) );
			}
		}
	}
	
	private void HandleButtonObjButtonUpExEvent (tk2dButton source)
	{
		if(Advanced_Mode == false)
		{
			return;
		}
		if(Check_Up == false)
		{
			return;
		}
		if(CallObject)
		{
			if(OnUp_NoArgument)
			{
				CallObject.SendMessage(OnUp_FunctionName);
			}
			else
			{
				CallObject.SendMessage(OnUp_FunctionName, (int.Parse(OnUp_ScriptSwitchNum)) );
			}
		}
	}
	
	private void HandleButtonObjButtonAutoFireExEvent (tk2dButton source)
	{
		if(Advanced_Mode == false)
		{
			return;
		}
		if(Check_AuteFire == false)
		{
			return;
		}
		if(CallObject)
		{
			if(OnAuteFire_NoArgument)
			{
				CallObject.SendMessage(OnAuteFire_FunctionName);
			}
			else
			{
				CallObject.SendMessage(OnAuteFire_FunctionName, (int.Parse(OnAuteFire_ScriptSwitchNum)) );
			}
		}
	}

	//====================================================================

	// Update is called once per frame
	void Update () {
	
	}
}
