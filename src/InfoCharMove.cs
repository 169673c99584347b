/*
 * Bobs the object vertically, sweeping from half SwingLength below its start position to half
 * above, at Speed.
 */
using UnityEngine;

public class InfoCharMove : MonoBehaviour {

	private Transform Trs;
	private Vector3 v3Def;
	public float Speed;
	public float SwingLength;
	
	void Start () {
		Trs = gameObject.transform;
		v3Def = Trs.position;
		
		v3Def.y -= (SwingLength * 0.5f);
	}
	
	void Update () 
	{
		Move();
	}
	
	// 移動処理
	void Move()
	{
	    Trs.position = v3Def + Vector3.up * Mathf.PingPong(Time.time * Speed, SwingLength);
	}
}
