/*
 * Relays tk2dButton events to another object by name. Start hooks four handlers onto ButtonObj.
 * Each handler acts only when its own Check_ flag is on and CallObject is set, and then calls
 * SendMessage with strFunctionName, either bare or with ScriptSwitchNum parsed to an int.
 */
using UnityEngine;

public class tk2dBtnManager : MonoBehaviour {

	public tk2dButton ButtonObj        = null;
	public bool       Check_Pressed    = false;
	public bool       Check_Down       = false;
	public bool       Check_Up         = false;
	public bool       Check_AuteFire   = false;
	public GameObject CallObject;
	public string     strFunctionName;
	public bool		  f_NoArgument;
	public string     ScriptSwitchNum;
	

	void Start()
	{
		// ButtonObj has to be assigned before Start runs; a null reference here throws before any
		// handler is attached.
		ButtonObj.ButtonAutoFireEvent += HandleButtonObjButtonAutoFireEvent;
		ButtonObj.ButtonUpEvent       += HandleButtonObjButtonUpEvent;
		ButtonObj.ButtonDownEvent     += HandleButtonObjButtonDownEvent;  
		ButtonObj.ButtonPressedEvent  += HandleButtonObjButtonPressedEvent;
	}

	private void HandleButtonObjButtonPressedEvent (tk2dButton source)
	{
		if(Check_Pressed == false)
		{
			return;
		}
		if(CallObject)
		{
			if(f_NoArgument)
			{
				CallObject.SendMessage(strFunctionName);
			}
			else
			{
				// int.Parse runs on every handled event, so a ScriptSwitchNum of "3" sends 3,
				// while a non-numeric string throws a FormatException and no message is sent.
				CallObject.SendMessage(strFunctionName, (int.Parse(ScriptSwitchNum)) );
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
			if(f_NoArgument)
			{
				CallObject.SendMessage(strFunctionName);
			}
			else
			{
				CallObject.SendMessage(strFunctionName, (int.Parse(ScriptSwitchNum)) );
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
			if(f_NoArgument)
			{
				CallObject.SendMessage(strFunctionName);
			}
			else
			{
				CallObject.SendMessage(strFunctionName, (int.Parse(ScriptSwitchNum)) );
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
			if(f_NoArgument)
			{
				CallObject.SendMessage(strFunctionName);
			}
			else
			{
				CallObject.SendMessage(strFunctionName, (int.Parse(ScriptSwitchNum)) );
			}
		}
	}


	// Update is called once per frame
	void Update () {
	
	}
}
