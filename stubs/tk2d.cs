// Stand-in for 2D Toolkit (tk2d): sprites keep their id, colour and dimensions for the screen's stand-in; an
// animation clip plays one second (there is no animation data here), then stops; a button raises its events
// from the mouse over its own collider (auto-fire each frame it is held there).
using UnityEngine;

public class tk2dBaseSprite : MonoBehaviour
{
	[SerializeField] Color _color = Color.white;
	public Color color { get { return _color; } set { _color = value; } }
}

public class tk2dSprite : tk2dBaseSprite
{
	[SerializeField] int _spriteId;
	public int spriteId { get { return _spriteId; } set { _spriteId = value; } }

	internal override string Describe() { return "sprite " + spriteId + " " + color; }
}

public class tk2dSlicedSprite : tk2dBaseSprite
{
	[SerializeField] Vector2 _dimensions = new Vector2(32, 32);
	public Vector2 dimensions { get { return _dimensions; } set { _dimensions = value; } }

	internal override string Describe() { return "sliced " + dimensions + " " + color; }
}

// The clip that plays, and since when.
class tk2dClip
{
	string clipName;
	float started;

	public void Play(string name) { clipName = name; started = Time.time; }
	public bool IsPlaying(string name) { return clipName != null && clipName == name && Time.time - started < 1f; }
	public void Stop() { clipName = null; }
	public string Describe() { return clipName == null ? null : "clip " + clipName; }
}

public class tk2dSpriteAnimator : MonoBehaviour
{
	readonly tk2dClip clip = new tk2dClip();
	public void Play(string name) { clip.Play(name); }
	public bool IsPlaying(string name) { return clip.IsPlaying(name); }
	public void Stop() { clip.Stop(); }
	internal override string Describe() { return clip.Describe(); }
}

public class tk2dAnimatedSprite : tk2dSprite
{
	readonly tk2dClip clip = new tk2dClip();
	public void Play(string name) { clip.Play(name); }
	public bool IsPlaying(string name) { return clip.IsPlaying(name); }
	public void Stop() { clip.Stop(); }
	internal override string Describe() { return base.Describe() + (clip.Describe() == null ? string.Empty : " " + clip.Describe()); }
}

public class tk2dTextMesh : MonoBehaviour
{
	public string text;
	internal override string Describe() { return "text " + text; }
}

public class tk2dSpriteCollection : MonoBehaviour { }
public class tk2dSpriteCollectionData : MonoBehaviour { }

public class tk2dButton : MonoBehaviour
{
	public delegate void ButtonHandlerDelegate(tk2dButton source);
	public event ButtonHandlerDelegate ButtonDownEvent;
	public event ButtonHandlerDelegate ButtonUpEvent;
	public event ButtonHandlerDelegate ButtonPressedEvent;
	public event ButtonHandlerDelegate ButtonAutoFireEvent;

	// The collider under the mouse is taken once a frame, before any button acts on it.
	static int hitFrame = -1;
	static GameObject hitObj;

	void Update()
	{
		if(!Input.GetMouseButton(0) && !Input.GetMouseButtonUp(0)) { return; }
		if(hitFrame != Time.frameCount) {
			RaycastHit hit;
			hitFrame = Time.frameCount;
			hitObj = Physics.Raycast(Camera.mainCamera.ScreenPointToRay(Input.mousePosition), out hit, Mathf.Infinity) ? hit.collider.gameObject : null;
		}
		if(hitObj != gameObject) { return; }
		if(Input.GetMouseButtonDown(0)) {
			if(ButtonDownEvent != null) { ButtonDownEvent(this); }
		}
		else if(Input.GetMouseButtonUp(0)) {
			if(ButtonUpEvent != null) { ButtonUpEvent(this); }
			if(ButtonPressedEvent != null) { ButtonPressedEvent(this); }
		}
		else if(ButtonAutoFireEvent != null) {
			ButtonAutoFireEvent(this);
		}
	}
}
