/*
 * Starts loading UI asset bundles before they are needed. The uiconfig bundle is read as XML and
 * every asset it names is requested, while three fixed bundles are requested at once without
 * waiting for the config. The completion callbacks do nothing with the loaded bundles.
 */
using UnityEngine;
using System.Xml;
using System.Collections.Generic;
using OBRONEX.BundleManager;

namespace COTK.Utils {
		public static class UIAssetbundlePreloader
		{

				private const string CONFIG_PATH = "uiconfig";
				private const string UINODE = "ui";
				private const string UIASSETNAME = "assetName";

				public static void LoadUIAssetbundles ()
				{

						AssetBundleLoader.getInstance ().loadAssetBundle (CONFIG_PATH, bundle => {

				
								TextAsset ta = (TextAsset)bundle.mainAsset;
								XmlDocument xd = new XmlDocument ();
								xd.LoadXml (ta.text);
					
								XmlElement root = xd.DocumentElement;
								// Only direct children of the root named ui are used. E.g. <ui
								// assetName="X"/> requests bundle X, while a ui element with no
								// assetName or an empty one is skipped.
								XmlNodeList ls = root.SelectNodes (UINODE);
				
								List<string> assetNames = new List<string> ();
				
								foreach (XmlNode uiNode in ls) {
										if (uiNode.Attributes [UIASSETNAME] != null) {
												string val = uiNode.Attributes [UIASSETNAME].Value;
												if (!string.IsNullOrEmpty (val))
														AssetBundleLoader.getInstance ().loadAssetBundle (val, (ast) => {
												},
				                      true);
										}
								}

				
						},
				false);


						AssetBundleLoader.getInstance ().loadAssetBundle ("legendMap", (bundle) => {
					
						},
				true);


						AssetBundleLoader.getInstance ().loadAssetBundle ("RewardBagIconsPrefab", (BundleFileUtils) => {
			
						},true);

						AssetBundleLoader.getInstance ().loadAssetBundle ("OpenServerPrefab", (BundleFileUtils) => {
			
						},true);
				}

		}
}
