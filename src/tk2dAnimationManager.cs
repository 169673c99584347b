using UnityEngine;

/// <summary>
/// Plays a sprite animation on whichever of tk2dAnimatedSprite or tk2dSpriteAnimator is attached;
/// with f_Once and f_Dead set, it spawns ChildObj and destroys itself once the clip stops.
/// </summary>
public class tk2dAnimationManager : MonoBehaviour {

	public  GameObject ParentObj = null;
	public  GameObject ChildObj{ get; set; }

	private tk2dAnimatedSprite TK2DAS = null;
	private tk2dSpriteAnimator TK2DSA = null;

	public string strPlayName;
	public bool   f_Auto;
	public bool   f_Once;
	public bool   f_Dead;
	private bool  f_Show;

	void Awake ()
	{
		// Both lookups may return null; every later use checks each one before calling it.
		TK2DAS = GetComponent("tk2dAnimatedSprite") as tk2dAnimatedSprite;
		TK2DSA = GetComponent("tk2dSpriteAnimator") as tk2dSpriteAnimator;
	}

	// Use this for initialization
	void Start () {

		// With f_Auto, the once/dead check runs from the first frame even if Play is never called,
		// so strPlayName must be set in the inspector.
		if(f_Auto)
		{
			f_Show     = true;
		}
	}

	/*!
	\brief	
	アニメーションを一回のみ表示するかのセットを行う
	Example)
	//アニメーションを1回だけにセット
	SetOnce(true);
	
	//アニメーションを複数表示にセット
	SetOnce(false);
	
	\param	flag (bool)
	true:1回のみ
	false:複数表示を行う

	@retval		void
	*/
	public void SetOnce(bool flag)
	{
		f_Once     = flag;
	}
	
	/*!
	\brief
	アニメーションを1回にし、アニメーション完了時にオブジェクトを削除するセットを行う
	Example)
	SetOnceDead(true);

	\param	flag (bool)
	true:1回のみ
	false:複数表示を行う

	@retval		void
	*/
	public void SetOnceDead(bool flag)
	{
		// One flag sets both, so SetOnceDead(false) also turns off play-once.
		f_Once     = flag;
		f_Dead     = flag;
	}

	public void Play(string name)
	{ 
		strPlayName = name;

		if(TK2DAS != null)
		{
			TK2DAS.Play(name); 
		}
		if(TK2DSA != null)
		{
			TK2DSA.Play(name); 
		}

		f_Show = true;
	}

	/// <summary>
	/// Nothing happens unless f_Once is set; a looping clip is left playing. When both components
	/// exist, only tk2dAnimatedSprite is checked.
	/// </summary>
	void ControllUpdate()
	{
		if(f_Show == false)
		{
			return;
		}

		if(f_Once == true)
		{
			if(TK2DAS != null)
			{
				if(TK2DAS.IsPlaying(strPlayName) == false )
				{
					TK2DAS.Stop();
					if(f_Dead == true)
					{
						// Clearing the reference stops the same branch from spawning a second
						// child on a later frame, before Destroy takes effect at the end of the
						// frame.
						TK2DAS = null;
						strPlayName = null;
						if(ParentObj != null)
						{
							// The child is created before Destroy so that it copies this transform
							// while the object still exists.
							CreateChild();
							Destroy(ParentObj);
						}
						else
						{
							CreateChild();
							Destroy(gameObject);
						}
					}
				}
			}
			else
			if(TK2DSA != null)
			{
				if(TK2DSA.IsPlaying(strPlayName) == false )
				{
					TK2DSA.Stop();
					if(f_Dead == true)
					{
						TK2DSA = null;
						strPlayName = null;

						if(ParentObj != null)
						{
							CreateChild();
							Destroy(ParentObj);
						}
						else
						{
							CreateChild();
							Destroy(gameObject);
						}
					}
				}
			}
		}

	}

	void CreateChild()
	{
		if(ChildObj != null)
		{
			GameObject obj = Instantiate (ChildObj, transform.position, transform.rotation) as GameObject;
			// The child goes under this object's parent, not under this object, so it outlives the
			// Destroy that follows; where that parent is ParentObj, it goes under ParentObj's parent.
			obj.transform.parent = (ParentObj != null && ParentObj.transform == transform.parent) ? ParentObj.transform.parent : transform.parent;
			obj = null;
		}
	}


	// Update is called once per frame
	void Update () {
		ControllUpdate();
	}
}
