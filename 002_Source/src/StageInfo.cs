/*
 * A plain record of one playable stage as read from the campaign XML.
 */
using System;

namespace Ikaroids
{
	class StageInfo
	{
		public String id;
		public String file;
		public String title;
		public String description;
		public String iconFile;
		public bool isFinal;
	}
}
