/*
 * Keeps the ordering of the accessibility shortcut menu in step with a Context Aware service that
 * records item selections and returns a recommended order. GetRecommendedListFromCAF reads that
 * order, or falls back to the built-in default, and expands each main item with its sub items into
 * a full tree for display. The Send methods go the other way: they strip sub items with the
 * child-to-parent map and serialize the main list, or the chosen item's position, to JSON for the
 * service. All state is held in static fields, so the main list built by a read is what later
 * selection reports index into. InitCAFService should run before these calls and FiniCAFService
 * after them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Tizen.Applications;
using Tizen.System;
using Tizen.NUI.BaseComponents;
using Tizen.NUI;
using Tizen.NUI.Components;
using Tizen.TV.ContextAware;
using Tizen.TV.System.Config;
using Vconf = Tizen.TV.System.Vconf;
using System.Text.Json;
using ResourceLoader = Tizen.TV.Application.Utility.ResourceLoader;
using Tizen.TV.Service.CoBA.Common;

namespace Tizen.TV.App.Menu
{
	public static class TreeSortUtil
	{
		private static readonly string ACCESSIBILITY_GROUP_NAME = "AccessibilityShortCut";
		/// <summary>
		/// When false, the next GetRecommendedListFromCAF returns the stored tree once, without
		/// asking the service, and then sets this back to true.
		/// </summary>
		private static bool bFlagNeedRegetAccList = true; //if set itshortcut called , need regetlist from caf
		/// <summary>
		/// Serialized as the payload for WriteItemList; with no naming policy set, the JSON keys
		/// are the property names exactly as written.
		/// </summary>
		public class AccWriteItemList
		{
			public string group { get; set; } //required
			public string mode { get; set; } //required,default or edit
			public List<string> list { get; set; } //required
		}
		/// <summary>
		/// Payload for WriteSelectedItem; for a main item previd stays empty and prevpos stays -1.
		/// </summary>
		public class AccWriteSelectedItemList
		{
			public string group { get; set; } //required
			public string id { get; set; } //required,selected item
			public int pos { get; set; } //required,selected item pos
			public string previd { get; set; } //required,selected item's parent
			public int prevpos { get; set; } //required,the position of selected item's parent in list parent
		}
		/// <summary>
		/// Payload for ReadRecommendedList; id is sent as an empty string.
		/// </summary>
		public class ReqGroupList
		{
			public string group { get; set; } //required
			public string id { get; set; } //required,leave empty
		}
		/// <summary>
		/// Rebuilds AccMainItemList from the given tree by dropping every id found in the
		/// child-to-parent map, stores the given list as the full tree, and sends the result in
		/// "default" mode. Unlike the other two Send methods, it runs whether or not auto sort is
		/// on.
		/// </summary>
		public static void SendInitialMenuTreeToCAF(List<string> initialMenuTree)
		{
			AccMainItemList.Clear();
			// This stores a reference to the caller's list, not a copy.
			AccFullMenuTreeItemList = initialMenuTree;
			foreach (var item in initialMenuTree)
			{
				if (!AccItemChildToParentMap.ContainsKey(item))
				{
					AccMainItemList.Add(item);
				}
			}
			var testWrite = new AccWriteItemList
			{
				group = ACCESSIBILITY_GROUP_NAME,
				mode = "default",
				list = AccMainItemList,//must contain all sub item , but not sub menu items
			};
			string jsonString = global::System.Text.Json.JsonSerializer.Serialize(testWrite);
			FSLogger.Info("InputString : " + jsonString);
			//sennd jsonString via caf api
			ContextAwareAPI.GetInstance().WriteItemList(jsonString);
		}
		/// <summary>
		/// Same filtering as the initial send, but into a local list, so AccMainItemList, which
		/// selection positions are computed from, is left as it was.
		/// </summary>
		public static void SendEditedMenuTreeToCAF(List<string> strVEditedMenuTree)
		{
			if (!FlagAutoSortByFrequencyOn())
			{
				FSLogger.Info("Auto Menu Sort is Offf");
				return;
			}
			var AccMainItemList_Edit = new List<string>();
			foreach (var item in strVEditedMenuTree)
			{
				if (!AccItemChildToParentMap.ContainsKey(item))
				{
					AccMainItemList_Edit.Add(item);
				}
			}
			var testWrite = new AccWriteItemList
			{
				group = ACCESSIBILITY_GROUP_NAME,
				mode = "edit",
				list = AccMainItemList_Edit,//must contain all sub item , but not sub menu items
			};
			string jsonString = global::System.Text.Json.JsonSerializer.Serialize(testWrite);
			FSLogger.Info("InputString : " + jsonString);
			//sennd jsonString via caf api
			ContextAwareAPI.GetInstance().WriteItemList(jsonString);
		}
		public static void SendSelectedItemToCAF(string strMenuId)
		{
			if (!FlagAutoSortByFrequencyOn())
			{
				FSLogger.Info("Auto Menu Sort is Off");
				return;
			}
			if (string.IsNullOrEmpty(strMenuId))
				return;
			FSLogger.Info("strMenuId : " + strMenuId);
			// These two ids are in the default list but are never reported as selections.
			if (strMenuId == "acc_auto-sort-by-frequency" || strMenuId == "acc_accessibility-setting")
			{
				FSLogger.Info("acc_auto-sort-by-frequency/acc_accessibility-setting item don't need send");
				return;
			}
			int pos;
			string previd = "";
			int prevpos = -1;
			// A sub item is reported as position 0 under its parent. For example,
			// "acc_caption-division" gives previd "acc_caption-setting", and with the default list
			// prevpos is 14. If the parent is not in the main list, IndexOf makes prevpos -1.
			if (AccItemChildToParentMap.ContainsKey(strMenuId))
			{
				//sub item
				FSLogger.Info("Sub Item");
				pos = 0;
				previd = AccItemChildToParentMap[strMenuId];
				prevpos = AccMainItemList.IndexOf(previd);
			}
			else
			{
				// Ids in neither the child map nor the current main list are not reported.
				if (AccMainItemList.Contains(strMenuId))
				{
					//main item
					FSLogger.Info("Main Item");
					pos = AccMainItemList.IndexOf(strMenuId);
				}
				else
				{
					FSLogger.Info("item not in Accessibility");
					return;
				}
			}

			var testWrite = new AccWriteSelectedItemList
			{
				group = ACCESSIBILITY_GROUP_NAME,
				id = strMenuId,
				pos = pos,
				previd = previd,
				prevpos = prevpos,
			};
			string jsonString = global::System.Text.Json.JsonSerializer.Serialize(testWrite);
			FSLogger.Info("InputString : " + jsonString);
			//sennd jsonString via caf api
			ContextAwareAPI.GetInstance().WriteSelectedItem(jsonString);
		}
		/// <summary>
		/// The ordered top-level ids last read from the service or last sent as the initial tree;
		/// selection positions are indexes into it.
		/// </summary>
		private static List<string> AccMainItemList = new List<string>();

		/// <summary>
		/// Fallback order used when the service returns no usable list. A new copy is made from it
		/// each time, so this list itself is not changed.
		/// </summary>
		private static List<string> AccMainItemDefaultList = new List<string>
			{
				"acc_voiceguide_on",
				"acc_audio-description",
				"acc_subtitle-recog-switch",
				"acc_picture-off",
				"acc_graphic-zoom",
				"acc_highcontrast",
				"acc_relumino-mode",
				"acc_enlarge",
				"acc_grayscale",
				"acc_color-inversion",
				"acc_seecolors-mode",
				"acc_learnremotecontroller",
				"acc_learnmenu",
				"acc_subtitle-setting",
				"acc_caption-setting",
				"acc_sign-language-zoom",
				"acc_signlanguage-onoff",
				"acc_gesture-menu-learn-gesture-functions-gsl",
				"acc_bt-headphone-multi-output-shortcut",
				"acc_slow-key-repeat",
				"acc_auto-sort-by-frequency",
				"acc_accessibility-setting",
			};
		/// <summary>
		/// Used only to expand a parent into its sub items, in this order, when the full tree is
		/// built. AccItemChildToParentMap must hold the reverse of every entry here, because that
		/// map decides which ids count as sub items.
		/// </summary>
		public static Dictionary<string, List<string>> AccItemParentToChildMap = new Dictionary<string, List<string>>
			{
				{
					"acc_subtitle-setting",
					new List<string>
					{
						"acc_subtitlemode",
						"acc_subtitlelanguage",
						"acc_primarylanguage",
						"acc_secondarylanguage",
					}
				},
				{
					"acc_caption-setting",
					new List<string>
					{
						"acc_window-position-accessibility",
						"acc_caption-autoposition-accessibility",
						"acc_caption-division",
					}
				},
				{
					"acc_sign-language-zoom",
					new List<string>
					{
						"acc_edit-sign-language-zoom",
					}
				},
				{
					"acc_relumino-mode",
					new List<string>
					{
						"acc_relumino-together-mode",
					}
				}
			};

		/// <summary>
		/// Any id that is a key here is left out of the lists sent to the service and is reported
		/// as a sub item of its value.
		/// </summary>
		public static Dictionary<string, string> AccItemChildToParentMap = new Dictionary<string, string>
			{
				{
					"acc_subtitlemode",
						"acc_subtitle-setting"
				},
				{
					"acc_subtitlelanguage",
						"acc_subtitle-setting"
				},
				{
					"acc_primarylanguage",
						"acc_subtitle-setting"
				},
				{
					"acc_secondarylanguage",
						"acc_subtitle-setting"
				},
				{
					"acc_window-position-accessibility",
						"acc_caption-setting"
				},
				{
					"acc_caption-autoposition-accessibility",
						"acc_caption-setting"
				},
				{
					"acc_caption-division",
						"acc_caption-setting"
				},
				{
					"acc_edit-sign-language-zoom",
						"acc_sign-language-zoom"
				},
				{
					"acc_relumino-together-mode",
						"acc_relumino-mode"
				}
			};
		/// <summary>
		/// Main items each followed by their sub items; the same instance is returned to callers
		/// and is cleared and refilled on the next fetch from the service.
		/// </summary>
		private static List<string> AccFullMenuTreeItemList = new List<string>();//include sub items;
		private static bool bFlagCAFServiceInited = false;
		public static List<string> GetRecommendedListFromCAF()
		{
			// The cached tree is served only when the flag was cleared and a tree already exists;
			// an empty cache always forces a read.
			if (!bFlagNeedRegetAccList && AccFullMenuTreeItemList.Count != 0)
			{
				FSLogger.Info("not first launch accessibility shortcut , get the stored list");
				bFlagNeedRegetAccList = true;//any click complete ,reget list
				return AccFullMenuTreeItemList;
			}
			var testRead = new ReqGroupList
			{
				group = ACCESSIBILITY_GROUP_NAME,
				id = ""
			};
			string jsonString = global::System.Text.Json.JsonSerializer.Serialize(testRead);
			FSLogger.Info("InputString : " + jsonString);
			//sennd jsonString via caf api
			string recommendedList = ContextAwareAPI.GetInstance().ReadRecommendedList(jsonString);
			FSLogger.Info("recommendedList : " + recommendedList);

			// The list is cut out of the reply by text search rather than parsed as JSON. The
			// start marker is 9 characters long, which is why 9 is added below.
			string listStartStr = "\"list\":[\"";
			string listEndStr = "\"]}";

			if (string.IsNullOrEmpty(recommendedList) || !recommendedList.Contains(listStartStr) ||
					!recommendedList.Contains(listEndStr)) {
				FSLogger.Info("CAF api return NULL or list is NULL,set to default list");
				//if null set it to default
				FSLogger.Info($"bFlagCAFServiceInited:{bFlagCAFServiceInited}");
				AccMainItemList = new List<string>(AccMainItemDefaultList);
			}
			else
			{
				// For the reply {"list":["a","b"]}, nListStart is the index of a and nListEnd is
				// the index of b. The substring is a","b, which splits into a and b.
				int nListStart = recommendedList.IndexOf(listStartStr, 0) + 9;
				int nListEnd = recommendedList.IndexOf(listEndStr, nListStart) - 1;
				FSLogger.Info($"nListStart : {nListStart},nListEnd : {nListEnd}");

				// A reply of "list":["" "]} makes the end marker sit before the start, so the
				// default list is used.
				if (nListStart > nListEnd)
				{
					FSLogger.Info("list is NULL , set to default list");
					AccMainItemList = new List<string>(AccMainItemDefaultList);
				}
				else
				{
					string inputString = recommendedList.Substring(nListStart, nListEnd - nListStart + 1);
					string splitString = "\",\"";
					AccMainItemList.Clear();
					string[] recommMenu = inputString.Split(splitString);
					foreach (var item in recommMenu)
					{
						FSLogger.Info("item : " + item);
					}
					// Ids from the service are kept as given, in order, without checking them
					// against the default list.
					AccMainItemList = recommMenu.ToList<string>();
				}
			}

			// A child is added right after its parent, so a parent's sub items always follow it in
			// the full tree.
			AccFullMenuTreeItemList.Clear();
			foreach (var item in AccMainItemList)
			{
				AccFullMenuTreeItemList.Add(item);
				if (AccItemParentToChildMap.ContainsKey(item))
				{
					AccFullMenuTreeItemList.AddRange(AccItemParentToChildMap[item]);
				}
			}
			foreach (var item in AccFullMenuTreeItemList)
			{
				FSLogger.Info("AccFullMenuTreeItemList[" + item + "]");
			}
			return AccFullMenuTreeItemList;
		}
		/// <summary>
		/// Returns true once per change of the version string and stores the new value, so the next
		/// call returns false until the version changes again. If the Tizen version is empty, the
		/// build date is used instead.
		/// </summary>
		public static bool CheckIfVersionChange()
		{
			string strCurrentVersion = system_info.GetString(SystemInfoKeye.TizenVersion);
			if (string.IsNullOrEmpty(strCurrentVersion))
			{
				strCurrentVersion = system_info.GetString(SystemInfoKeye.BuildDate);
			}
			string strLastVersion = Vconf.GetString("db/menu/accessibility/lastimageversion");

			FSLogger.InfoC("strCurrentVersion : " + strCurrentVersion + ", strLastVersion :"
				+ strLastVersion);
			if (strCurrentVersion != strLastVersion)
			{
				Vconf.SetString("db/menu/accessibility/lastimageversion", strCurrentVersion);
				return true;
			}
			return false;
		}
		/// <summary>
		/// Makes the next CheckIfVersionChange return true unless the current version string is
		/// itself "Default".
		/// </summary>
		public static void ResetRestoredImageVersion()
		{
			Vconf.SetString("db/menu/accessibility/lastimageversion", "Default");
		}

		public static bool FlagAutoSortByFrequencyOn()
		{
			bool bOn = false;
			// The result is whatever GetBool writes into bOn; the initial false is replaced by the
			// out argument.
			Vconf.GetBool("db/menu/accessibility/autosortbyfrequency", out bOn);
			return bOn;
		}
		public static void SetNeedRegetAccListFlag(bool bFlag)
		{
			FSLogger.Info($"bFlag : {bFlag}");
			bFlagNeedRegetAccList = bFlag;
		}

		public static void InitCAFService()
		{
			FSLogger.Info($"bFlagCAFServiceInited : {bFlagCAFServiceInited}");
			// The bool guard means repeated Init calls start the service only once, and Fini stops
			// it only if Init ran.
			if (!bFlagCAFServiceInited)
			{
				ContextAwareAPI.GetInstance().IntializeService();
				bFlagCAFServiceInited = true;
			}
		}

		public static void FiniCAFService()
		{
			FSLogger.Info($"bFlagCAFServiceInited : {bFlagCAFServiceInited}");
			if (bFlagCAFServiceInited)
			{
				ContextAwareAPI.GetInstance().FinalizeService();
				bFlagCAFServiceInited = false;
			}
		}
	}
}
