using UnityEngine;

public class tk2dCollectionManager : MonoBehaviour {

	public tk2dSpriteCollection[] CollectionList = null;

	// Use this for initialization
	void Start () {
	
	}

	/// <summary>
	/// No bounds check: num outside 0..Length-1 throws IndexOutOfRangeException, as does a null
	/// CollectionList.
	/// </summary>
	public tk2dSpriteCollection GetSpriteColliction(int num)
	{
		return CollectionList[num];
	}


	// Update is called once per frame
	void Update () {
	
	}
}
