/*
 * Lets an object say whether it uses a given sprite collection, and rebuild itself when asked.
 */
using UnityEngine;
namespace tk2dRuntime
{
	public interface ISpriteCollectionForceBuild
	{
		bool UsesSpriteCollection(tk2dSpriteCollectionData spriteCollection);
		void ForceBuild();
	}
}
