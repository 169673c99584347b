/*
 * Switches between a panel and the scene on each press of ButtonObj: an active Panel is hidden and
 * SceneObj shown, otherwise the reverse. SceneObj must be set whenever Panel is.
 */
using UnityEngine;

public class tk2dPanelControl : MonoBehaviour {
	
	public tk2dButton ButtonObj     = null;
	public GameObject SceneObj;
	public GameObject Panel;

	public bool			f_HTMLControll = false;		//!< HTML用コントロール
	
	public tk2dTextMesh tm                 = null;
	
	void Start()
	{
		ButtonObj.ButtonPressedEvent  += HandleButtonObjButtonPressedEvent;
	}

	private void HandleButtonObjButtonPressedEvent (tk2dButton source)
	{
		if(Panel != null)
		{
			if(Panel.active == true)
			{
				Panel.SetActiveRecursively(false);
				SceneObj.SetActiveRecursively(true);
				
			}
			else
			{
				Panel.SetActiveRecursively(true);
				SceneObj.SetActiveRecursively(false);
			}
		}
	}


	// Update is called once per frame
	void Update () {
	
	}
}
