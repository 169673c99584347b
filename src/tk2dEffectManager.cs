using UnityEngine;

/// <summary>
/// Fades the screen by changing the alpha of a black sliced sprite. The speed is alpha per second,
/// so 0.5 takes 2 seconds for a full fade.
/// </summary>
public class tk2dEffectManager : MonoBehaviour {
	public GameObject	FadeObj    = null;
	public tk2dSlicedSprite	FadeSprite = null;			//!< フェード用の黒枠
	
	
	
	private Color       fadeColor;						//カラー設定用(黒枠の色)
	
	
	private bool	f_isFadeIn;					//true:ブラックインイベント実行中
	private bool	f_isFadeOut;				//true:ブラックアウトイベント実行中
	
	private bool	f_FadeIn;						//フラグ	true:ブラックインしつつあるフラグ
	private bool	f_FadeOut;						//フラグ	true:ブラックアウトしつつあるフラグ
	private bool	f_FadeInOut;					//フラグ	true:ブラックインとブラックアウトを連続で行うフラグ

	private float	FadeInSpeed  = 0.5F;					//ブラックインの速度
	private float	FadeOutSpeed = 0.5F;					//ブラックアウトの速度

	void Start () {
		
		//-- フェード用の黒枠 --
		if(FadeObj)
		{
			// This replaces any FadeSprite set in the inspector, and only when FadeObj is set.
			FadeSprite   = FadeObj.GetComponent("tk2dSlicedSprite") as tk2dSlicedSprite;
			FadeObj.active = false;
			f_FadeOut = false;
			f_FadeIn  = false;
		}
	}
	/*!
	\brief
	エフェクトを動かす為の、事前セットを行う
	Example)
	//ブラックアウトで実行
	FadeOutShow(); 
	 
	\param	void
	@retval		void
	*/
	public void FadeOutShow()
	{
		if(FadeObj)
		{
			FadeObj.SetActiveRecursively(true);
			f_FadeOut = true;
			// A fade-in still running is ended, so the two never work against each other.
			f_FadeIn = false;
			f_isFadeIn = false;
			// Fade-out starts fully transparent and Update raises the alpha to 1.
			FadeSprite.color = Color.clear;
			fadeColor        = Color.clear;
		}
	}
	
	/*!
	\brief
	エフェクトを動かす為の、事前セットを行う
	Details)
	FadeInShow			ブラックイン  (黒から通常へ)
	FadeOutShow			ブラックアウト(黒へ)
	Example)
	//ブラックイン(黒から通常へ)でエフェクトを始める
	FadeInShow(); 
	 
	\param	void
	@retval		void
	*/
	public void FadeInShow()
	{
		if(FadeObj)
		{
			// A fade-out still running is ended, so the two never work against each other.
			FadeObj.SetActiveRecursively(true);
			f_FadeIn = true;
			f_FadeOut = false;
			f_isFadeOut = false;
			FadeSprite.color = Color.black;
			fadeColor        = Color.black;
		}
	}
	
	
	/*!
	\brief
	フェードインのスピードのセットを行う
	1.0fが最大
	Example)
	SetFadeInSpeed(0.5f);		// ブラックインの速度を0.5にする
	
	\param speed (float) :スピード(0.0f ～ 1.0f)
	@retval void
	*/
	public  void SetFadeInSpeed(float speed)
	{
		// Clamped to 0..1; a speed of 0 means the fade never ends.
		if(speed >  1.0f){speed =  1.0f;}
		else
		if(speed < 0.0f){speed =  0.0f;} 
		
		FadeInSpeed = speed;
	}
	
	/*!
	\brief
	フェードアウトのスピードのセットを行う
	1.0fが最大
	Example)
	SetFadeOutSpeed(0.5f);	// ブラックアウトの速度を0.5にする
	
	\param speed (float) :スピード(0.0f ～ 1.0f)
	@retval void
	*/
	public  void SetFadeOutSpeed(float speed)
	{
		if(speed >  1.0f){speed =  1.0f;}
		else
		if(speed < 0.0f){speed =  0.0f;} 
		
		FadeOutSpeed = speed;
	}
	
	// Update is called once per frame
	void Update () {

		// The fade pauses while the system is stopped, because no Time.deltaTime is added during
		// that time.
		if(SystemEngine.Instance.isSystemStop                             == false
		&& SystemEngine.Instance.isStop                                   == false)
		{	
			FadeShow();
		}
	}

	private void FadeShow()
	{
		if(f_FadeIn)	
		{
			fadeColor = FadeSprite.color;
			// Alpha can go below 0 on the last step; it is snapped to 0 on the next frame, which
			// also ends the fade. So the flags clear one frame after the sprite is visually clear.
			if(fadeColor.a> 0.0f){	fadeColor.a-=Time.deltaTime*FadeInSpeed;  f_isFadeIn = true;}
			else				 {	fadeColor.a = 0.0f; f_FadeIn = false; f_isFadeIn = false; }
			FadeSprite.color = fadeColor;
		}
		//ブラックアウト中
		if(f_FadeOut)
		{	
			fadeColor =	FadeSprite.color;
		    // Alpha can overshoot 1 the same way and is snapped back to 1 on the following frame.
		    if(fadeColor.a<1.0f) {	fadeColor.a+=Time.deltaTime*FadeOutSpeed; f_isFadeOut = true;}				
			else				 {	fadeColor.a = 1.0f; f_FadeOut = false; f_isFadeOut = false;}
			FadeSprite.color = fadeColor;
		}
	}

	/// <summary>
	/// Returns true from the moment FadeInShow is called, while isFadeInEvent becomes true only
	/// after the first Update step.
	/// </summary>
	public bool GetFadeInFlag()
	{
		return f_FadeIn;
	}

	public bool GetFadeOutFlag()
	{
		return f_FadeOut;
	}

	/*!
	\brief	
	ブラックインが実行中かを判定する
	@retval		bool	true   	実行中
						false   実行中でない
	*/
	public bool isFadeInEvent()
	{
		return f_isFadeIn;
	}
	
	/*!
	\brief	
	ブラックアウトが実行中かを判定する
	@retval		true   	実行中
				false  	実行中でない
	*/
	public bool isFadeOutEvent()
	{
		return f_isFadeOut;
	}
}
