/*
 * Plays music and sound effects on two AudioSources added in Awake, one looping for BGM and one
 * for SE, so an effect never cuts the music. Clips are chosen by casting the tag to an index into
 * BGMList or SEList, and NONE plays nothing.
 */
using UnityEngine;

/// <summary>
/// BGM・SE再生管理. 曲はタグ番号でBGMList・SEListから選び、volumesの音量で鳴らす.
/// </summary>
public class SoundManager : MonoBehaviour {

	[System.Serializable]
	public class VOLUME_PARAM
	{
		public float BGM_Volume = 1;		// 曲のボリューム
		public float SE_Volume  = 1;		// SEのボリューム
	}

	/// <summary>
	/// The instance is found once with FindObjectOfType and cached. If none exists, the error is
	/// logged and null is returned.
	/// </summary>
	protected static SoundManager instance;
	public static SoundManager Instance {
		get {
			if(instance == null) {
				instance = (SoundManager)FindObjectOfType(typeof(SoundManager));
				if(instance == null) {
					SystemEngine.Instance.LogError("SoundManager Instance Error");
				}
			}
			return instance;
		}
	}

	// SystemEngine.Awakeが先に設定するので生成時から持つ
	public VOLUME_PARAM volumes = new VOLUME_PARAM();

	public AudioClip[] BGMList;		// BGM_TAG順
	public AudioClip[] SEList;		// SE_TAG順

	private AudioSource BGMSource;
	private AudioSource SESource;

	void Awake()
	{
		BGMSource = gameObject.AddComponent("AudioSource") as AudioSource;
		BGMSource.loop = true;
		SESource = gameObject.AddComponent("AudioSource") as AudioSource;
	}

	// BGM再生(ループ). delay秒後に鳴らす、NONEは何も鳴らさない
	public void PlayBGM(BGM_TAG tag, float delay)
	{
		if(tag == BGM_TAG.NONE) { return; }

		// (int)tag is the list index, so BGMList must hold one clip per tag, in tag order.
		BGMSource.clip = BGMList[(int)tag];
		BGMSource.volume = volumes.BGM_Volume;
		BGMSource.PlayDelayed(delay);
	}

	public void StopBGM()
	{
		BGMSource.Stop();
	}

	// SE再生. f_OneShotは前のSEを止めずに重ねて鳴らす
	public void SEPlay(SE_TAG tag, bool f_OneShot = false)
	{
		if(tag == SE_TAG.NONE) { return; }

		if(f_OneShot) {
			SESource.PlayOneShot(SEList[(int)tag], volumes.SE_Volume);
		}
		else {
			SESource.clip = SEList[(int)tag];
			SESource.volume = volumes.SE_Volume;
			SESource.Play();
		}
	}
}
