/*
 * Groups a chapter's title with its planets, kept in file order.
 */
using System;
using System.Collections.Generic;

namespace Ikaroids
{
	class ChapterInfo
	{
		public List<PlanetInfo> planets;
		public String title;


		public ChapterInfo()
		{
			planets = new List<PlanetInfo>();
		}

	}
}
