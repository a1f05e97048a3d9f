/*
 * Finds and parses the campaign definitions stored in subfolders of the title location's campaigns
 * folder. getCampaignList scans each subfolder and keeps only those that contain a campaign.xml.
 * It passes each folder name to loadCampaignFromFolder, which reads the XML into a CampaignInfo
 * tree of chapters, planets and stages, plus a flat list of survival stages. Element names are
 * matched without regard to case, and missing attributes fall back to defaults. Any exception
 * while parsing makes the loader return null, so one broken file is left out of the list rather
 * than ending the scan.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Storage;
using System.IO;
using System.Xml;
using System.Globalization;

namespace Ikaroids
{
	class CampaignManager
	{
		
		/// <summary>
		/// Returns an array that may be empty; folders whose campaign.xml fails to load are left
		/// out without notice.
		/// </summary>
		public static CampaignInfo[] getCampaignList()
		{
			List<CampaignInfo> campaigns = new List<CampaignInfo>();
			string containerPath = StorageContainer.TitleLocation + "/campaigns/";
            DirectoryInfo info = new DirectoryInfo(containerPath);
			DirectoryInfo[] dirs = info.GetDirectories();

			for (int i = 0; i < dirs.Length; i++)
			{
				if (File.Exists(dirs[i].FullName + "/campaign.xml"))
				{
					// Only the folder name is passed, because loadCampaignFromFolder rebuilds the
					// full path from the same campaigns root.
					CampaignInfo c = loadCampaignFromFolder(dirs[i].Name);

					if (c != null)
					{
						campaigns.Add(c);
					}
				}
			}

			return campaigns.ToArray();
		}




		/// <summary>
		/// The folder name becomes the identifier, so two campaigns can share a title but never an
		/// identifier.
		/// </summary>
		public static CampaignInfo loadCampaignFromFolder(String folder)
		{
			String folderPath = StorageContainer.TitleLocation + "/campaigns/" + folder;
			String campaignFile = folderPath + "/campaign.xml";

			CampaignInfo campInfo = new CampaignInfo();


			campInfo.folderPath = folderPath;
			campInfo.identifier = folder;


			

			try
			{
				using StreamReader sr = new StreamReader(campaignFile);
				XmlTextReader xtr = new XmlTextReader(sr);
				// With the resolver set to null, external resources the file refers to, such as
				// DTDs, are not fetched while reading.
				xtr.XmlResolver = null;
				XmlDocument xd = new XmlDocument();
				xd.XmlResolver = null;

				xd.Load(xtr);

				XmlNode nodeCampaign = null;
				XmlNode nodeChapters = null;
				XmlNode nodeSurvival = null;


				// Element names are lowered before comparing, so Campaign or CAMPAIGN also match;
				// the XML declaration and comments never match.
				for (int i = 0; i < xd.ChildNodes.Count; i++)
				{
					if (xd.ChildNodes[i].Name.ToLower() == "campaign")
					{
						nodeCampaign = xd.ChildNodes[i];
					}
				}



				// A file with no campaign root gives the same null result as a parse failure.
				if (nodeCampaign == null) return null;




				// Attribute lookups are case-sensitive, unlike the element-name checks, so title
				// must be written in lowercase.
				campInfo.title = nodeCampaign.Attributes["title"] != null ? nodeCampaign.Attributes["title"].InnerText : "Unknown";
				campInfo.author = nodeCampaign.Attributes["author"] != null ? nodeCampaign.Attributes["author"].InnerText : "Unknown";
				campInfo.email = nodeCampaign.Attributes["email"] != null ? nodeCampaign.Attributes["email"].InnerText : "Unknown";
				campInfo.published = nodeCampaign.Attributes["published"] != null ? nodeCampaign.Attributes["published"].InnerText : "Unknown";


				// If chapters or survival appears more than once, the last one wins; description
				// and survivaldescription stay null when absent.
				for (int i = 0; i < nodeCampaign.ChildNodes.Count; i++)
				{
					if (nodeCampaign.ChildNodes[i].Name.ToLower() == "chapters") nodeChapters = nodeCampaign.ChildNodes[i];
					if (nodeCampaign.ChildNodes[i].Name.ToLower() == "survival") nodeSurvival = nodeCampaign.ChildNodes[i];

					if (nodeCampaign.ChildNodes[i].Name.ToLower() == "description") campInfo.description = nodeCampaign.ChildNodes[i].InnerText;
					if (nodeCampaign.ChildNodes[i].Name.ToLower() == "survivaldescription") campInfo.survivaldescription = nodeCampaign.ChildNodes[i].InnerText;
				}



				



				if (nodeChapters != null)
				{
					for (int c = 0; c < nodeChapters.ChildNodes.Count; c++)
					{
						if (nodeChapters.ChildNodes[c].Name.ToLower() == "chapter")
						{
							XmlNode nodeChapter = nodeChapters.ChildNodes[c];
							ChapterInfo chapInfo = new ChapterInfo();
							chapInfo.title = nodeChapter.Attributes["title"] != null ? nodeChapter.Attributes["title"].InnerText : "Unknown";



							for (int p = 0; p < nodeChapter.ChildNodes.Count; p++)
							{
								if (nodeChapter.ChildNodes[p].Name.ToLower() == "planet")
								{
									XmlNode nodePlanet = nodeChapter.ChildNodes[p];
									PlanetInfo planetInfo = new PlanetInfo();

									planetInfo.title = nodePlanet.Attributes["title"] != null ? nodePlanet.Attributes["title"].InnerText : "Unknown";
									planetInfo.textureName = nodePlanet.Attributes["texture"] != null ? nodePlanet.Attributes["texture"].InnerText : "planet01";
									// Numbers are parsed with the invariant culture, so "1.5"
									// reads the same on any system locale. A malformed value
									// throws, and the catch below then discards the whole
									// campaign.
									planetInfo.x = nodePlanet.Attributes["x"] != null ? (float)Convert.ToDouble(nodePlanet.Attributes["x"].InnerText, CultureInfo.InvariantCulture) : 100;
									planetInfo.y= nodePlanet.Attributes["y"] != null ? (float)Convert.ToDouble(nodePlanet.Attributes["y"].InnerText, CultureInfo.InvariantCulture) : 100;
									planetInfo.scale = nodePlanet.Attributes["scale"] != null ? (float)Convert.ToDouble(nodePlanet.Attributes["scale"].InnerText, CultureInfo.InvariantCulture) : 1;

									for (int s = 0; s < nodePlanet.ChildNodes.Count; s++)
									{
										if (nodePlanet.ChildNodes[s].Name.ToLower() == "stage")
										{
											XmlNode nodeStage = nodePlanet.ChildNodes[s];
											StageInfo stageInfo = new StageInfo();




											stageInfo.id = nodeStage.Attributes["id"] != null ? nodeStage.Attributes["id"].InnerText : "";
											stageInfo.file = nodeStage.Attributes["file"] != null ? nodeStage.Attributes["file"].InnerText : "";
											stageInfo.title = nodeStage.Attributes["title"] != null ? nodeStage.Attributes["title"].InnerText : "";
											// Only the presence of final matters, so final="false"
											// still marks the stage as final.
											stageInfo.isFinal = (nodeStage.Attributes["final"] != null ? true : false);

											for (int st = 0; st < nodeStage.ChildNodes.Count; st++)
											{
												if (nodeStage.ChildNodes[st].Name.ToLower() == "description")
												{
													stageInfo.description = nodeStage.ChildNodes[st].InnerText;
												}
											}


											// Stages without an id are dropped, but the planet is
											// still added even if it ends up with no stages.
											if (stageInfo.id.Length > 0)
											{
												planetInfo.stages.Add(stageInfo);
											}
										}
									}

									chapInfo.planets.Add(planetInfo);
								}
							}


							// Set for any chapter element, even one with no planets or stages.
							campInfo.hasCampaignStages = true;
							campInfo.chapters.Add(chapInfo);
						}
					}
				}





				if (nodeSurvival != null)
				{
					for (int s = 0; s < nodeSurvival.ChildNodes.Count; s++)
					{
						if (nodeSurvival.ChildNodes[s].Name.ToLower() == "stage")
						{
							XmlNode nodeStage = nodeSurvival.ChildNodes[s];
							StageInfo stageInfo = new StageInfo();




							stageInfo.id = nodeStage.Attributes["id"] != null ? nodeStage.Attributes["id"].InnerText : "";
							stageInfo.file = nodeStage.Attributes["file"] != null ? nodeStage.Attributes["file"].InnerText : "";
							// Survival stages default their title to "Unknown" and their icon to
							// "planet1", whereas chapter stages default the title to "" and never
							// set an icon.
							stageInfo.title = nodeStage.Attributes["title"] != null ? nodeStage.Attributes["title"].InnerText : "Unknown";
							stageInfo.iconFile = nodeStage.Attributes["icon"] != null ? nodeStage.Attributes["icon"].InnerText : "planet1";
								
							

							for (int st = 0; st < nodeStage.ChildNodes.Count; st++)
							{
								if (nodeStage.ChildNodes[st].Name.ToLower() == "description")
								{
									stageInfo.description = nodeStage.ChildNodes[st].InnerText;
								}
							}


							if (stageInfo.id.Length > 0)
							{
								// The flag turns on only when at least one survival stage with an
								// id is accepted.
								campInfo.hasSurvivalStages = true;
								campInfo.survivalStages.Add(stageInfo);
							}
						}
					}
				}


			}
			catch (Exception e)
			{ return null; }

			// Reached only when the whole parse finished without throwing.
			return campInfo;
		}
	}
}
