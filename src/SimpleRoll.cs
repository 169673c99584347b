/*
 * Turns the object Speed degrees per frame about the negative z axis.
 */
using UnityEngine;

public class SimpleRoll : MonoBehaviour {

	public float Speed;

	void Start () {
		
	}
	
	void Update () 
	{
		transform.Rotate(Vector3.back * Speed);
	}
}
