/*
 * Describes one planet on a chapter map: its position, scale, title, texture name and the stages
 * it offers. The constructor leaves texture unset.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework.Graphics;


namespace Ikaroids
{
	class PlanetInfo
	{
		public List<StageInfo> stages;
		public float x;
		public float y;
		public String title;
		public float scale;

		public String textureName;
		public Texture2D texture;

		public PlanetInfo()
		{
			stages = new List<StageInfo>();
		}
	}
}
