/*
 * Lazily found singleton whose Run starts initialisation for the current scene by calling that
 * scene's manager.
 */
using UnityEngine;

public class GameEngine : MonoBehaviour
{

		protected static GameEngine instance;
    
		/// <summary>
		/// The first access searches the scene and caches the result; if no GameEngine exists, it
		/// logs an error and returns null.
		/// </summary>
		public static GameEngine Instance{
				get {
						if (instance == null) {
								instance = (GameEngine)FindObjectOfType (typeof(GameEngine));
								if (instance == null) {
										SystemEngine.Instance.LogError ("GameEngine Instance Error");
								}
						}
						return instance;
				}
		}

		void Awake ()
		{
        
		}

		public void Run ()
		{
				// Title and Game initialise their managers; Ending and any other scene number do
				// nothing.
				switch (SystemEngine.Instance.GameSceneNum) {
				case (int)SystemEngine.SCENE_NAME.Title:
						TitleManager.Instance.Init ();
						break;
				case (int)SystemEngine.SCENE_NAME.Game:
						GameMainManager.Instance.Init ();
						break;
				case (int)SystemEngine.SCENE_NAME.Ending:
						break;
				}
		}
}
