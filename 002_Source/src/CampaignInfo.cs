/*
 * Holds one campaign's metadata, chapters and survival stages as the loader fills them in. The
 * constructor creates both lists empty, so the loader can add to them straight away.
 */
using System;
using System.Collections.Generic;

namespace Ikaroids
{
	class CampaignInfo
	{
		public List<ChapterInfo> chapters;
		public List<StageInfo> survivalStages;


		public String identifier;
		public String title;
		public String author;
		public String email;
		public String published;
		public String description;
		public String survivaldescription;


		public String folderPath;
		public bool hasCampaignStages = false;
		public bool hasSurvivalStages = false;


		public CampaignInfo()
		{
			chapters = new List<ChapterInfo>();
			survivalStages = new List<StageInfo>();
		}
	}
}
