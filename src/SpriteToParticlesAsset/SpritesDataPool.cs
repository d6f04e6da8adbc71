using UnityEngine;
using System.Collections.Generic;

namespace SpriteToParticlesAsset
{
	public class SpritesDataPool
	{
		/// <summary>
		/// Keyed by sprite alone, so the region from the first call is returned for that sprite
		/// whatever x, y or size later callers pass.
		/// </summary>
		private static Dictionary<Sprite, Color[]> spritesShared = new Dictionary<Sprite, Color[]>();
		
		//sprite parts sharing across particle module -----------

		public static Color[] GetSpriteColors(Sprite sprite, int x, int y, int blockWidth, int blockHeight)
		{
			// ReleaseMemory nulls the cache, so it is rebuilt here.
			if (spritesShared == null) spritesShared = new Dictionary<Sprite, Color[]>();
			
			Color[] _colors;
			
			//if not exist, that mean it's not share yet
			if (!spritesShared.ContainsKey(sprite)) 
			{
				_colors = sprite.texture.GetPixels(x, y, blockWidth, blockHeight);
				spritesShared.Add(sprite, _colors);
			}
			else //already shared, use it!
				_colors = spritesShared[sprite];
			
			return _colors;
		}

		public void ReleaseMemory()
		{
			spritesShared = null;
		}
	}
}
