/*
 * Sweeps the object back and forth along one local axis. Each frame the offset from its starting
 * position is Mathf.PingPong of time, between zero and PingMoveLength, and is added or subtracted
 * according to PingDirection. With f_3D set, the offset is applied in MainUICamera screen space
 * and then converted back.
 */
using UnityEngine;

public class SimplePing : MonoBehaviour {

	public enum PING_MODE
	{
		UPDOWN,
		LEFTRIGHT,
		FRONTBACK,
	}
	
	public enum DIRECTION
	{
		PLUS,
		MINUS,
	}
	
	public PING_MODE PingMode;
	public DIRECTION PingDirection;
	public bool f_3D;
	public Camera MainUICamera;
	public bool f_move {get;set;}
	private Vector3 v3DefPos;
	private Vector3 v3MovePos;
	
	public float Speed = 0.2f;
	public float PingMoveLength;
	
	// Use this for initialization
	void Awake () {
		// Recorded once; every frame's offset is measured from this base, not from the current
		// position, so the sweep never drifts.
		v3DefPos = this.transform.localPosition;
	}
	
	// Use this for initialization
	void Start () {
		f_move = true;
	}
	
	// Update is called once per frame
	void Update () 
	{
		// A zero length disables all motion, leaving the object where it is.
		if(PingMoveLength == 0) { return; }
		
		if(f_move) 
		{
			// Taken from the current position so the two unselected axes keep their values.
			v3MovePos = this.transform.localPosition;
			
			// NGUI基準を変えないで普通に三次元で移動
			if(!f_3D) {
				switch(PingMode)
				{
				case PING_MODE.UPDOWN:
					if(PingDirection == DIRECTION.PLUS) {
						// With Speed 0.2 and PingMoveLength 1, the offset rises from 0 to 1 over
						// five seconds, then falls back over the next five.
						v3MovePos.y = v3DefPos.y + (Mathf.PingPong(Time.time * Speed, (PingMoveLength)));
					}
					else {
						v3MovePos.y = v3DefPos.y - (Mathf.PingPong(Time.time * Speed, (PingMoveLength)));
					}
					break;
				
				case PING_MODE.LEFTRIGHT:
					if(PingDirection == DIRECTION.PLUS) {
						v3MovePos.x = v3DefPos.x + (Mathf.PingPong(Time.time * Speed, (PingMoveLength)));
					}
					else {
						v3MovePos.x = v3DefPos.x - (Mathf.PingPong(Time.time * Speed, (PingMoveLength)));
					}
					break;
				
				case PING_MODE.FRONTBACK:
					if(PingDirection == DIRECTION.PLUS) {
						v3MovePos.z = v3DefPos.z + (Mathf.PingPong(Time.time * Speed, (PingMoveLength)));
					}
					else {
						v3MovePos.z = v3DefPos.z - (Mathf.PingPong(Time.time * Speed, (PingMoveLength)));
					}
					break;
				}
			}
			// 3Dでの移動となるのでスクリーン座標に変換を行う
			else {
				// In screen space x and y are pixels and z is distance from the camera, so
				// PingMoveLength is measured in those units here.
				v3MovePos = MainUICamera.WorldToScreenPoint(v3MovePos);
				Vector3 v3DefScreenPos = MainUICamera.WorldToScreenPoint(v3DefPos);
				switch(PingMode)
				{
				case PING_MODE.UPDOWN:
					if(PingDirection == DIRECTION.PLUS) {
						v3MovePos.y = v3DefScreenPos.y + (Mathf.PingPong(Time.time * Speed, (PingMoveLength)));
					}
					else {
						v3MovePos.y = v3DefScreenPos.y - (Mathf.PingPong(Time.time * Speed, (PingMoveLength)));
					}
					break;
				
				case PING_MODE.LEFTRIGHT:
					if(PingDirection == DIRECTION.PLUS) {
						v3MovePos.x = v3DefScreenPos.x + (Mathf.PingPong(Time.time * Speed, (PingMoveLength)));
					}
					else {
						v3MovePos.x = v3DefScreenPos.x - (Mathf.PingPong(Time.time * Speed, (PingMoveLength)));
					}
					break;
				
				case PING_MODE.FRONTBACK:
					if(PingDirection == DIRECTION.PLUS) {
						v3MovePos.z = v3DefScreenPos.z + (Mathf.PingPong(Time.time * Speed, (PingMoveLength)));
					}
					else {
						v3MovePos.z = v3DefScreenPos.z - (Mathf.PingPong(Time.time * Speed, (PingMoveLength)));
					}
					break;
				}
				v3MovePos = MainUICamera.ScreenToWorldPoint(v3MovePos);
			}
			
			this.transform.localPosition = v3MovePos;
		}
	}
}
