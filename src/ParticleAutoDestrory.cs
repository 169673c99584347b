using UnityEngine;

public class ParticleAutoDestrory : MonoBehaviour {

	private ParticleSystem PS;
	
	// Use this for initialization
	void Start () {
		if(GetComponent("ParticleSystem")) {
			PS = GetComponent("ParticleSystem") as ParticleSystem;
		}
		else {
			// Without a ParticleSystem the object removes itself at once.
			Destroy(this.gameObject);
		}
	}
	
	// Update is called once per frame
	void Update () {
		
		if(PS != null)
		{
			// The object is removed once no particles are alive, including on the very first
			// frame.
			if(PS.particleCount <= 0) {
				Destroy(this.gameObject);
			}
		}
	}
}
