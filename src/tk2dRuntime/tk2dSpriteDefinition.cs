/*
 * An interface for objects that a sprite collection can rebuild, and tile flag bits for flipping
 * and 90-degree rotation.
 */
using UnityEngine;

namespace tk2dRuntime {
	public interface ISpriteCollectionForceBuild 
	{
		bool UsesSpriteCollection(tk2dSpriteCollectionData spriteCollection);
		void ForceBuild();
	}
}

[System.Flags]
public enum tk2dTileFlags
{
	None = 0,
	FlipX = 0x01000000,
	FlipY = 0x02000000,
	Rot90 = 0x04000000,
}
