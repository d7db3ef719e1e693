/*
 * Finds a transform by exact name within a hierarchy, searching depth-first below a given starting
 * transform.
 */
using System;
using UnityEngine;

namespace utils
{
	public class FindTransformByName
	{
		public const string HERO3DMODELNAME = "hero3dModelRoot";
		public const string HEAD_BONE = "Bip01 HeadNub";
		
		public FindTransformByName()
		{
		}
		
		public static Transform findChild(Transform parent, string name)
		{
			if (parent == null) {
				return null;
			}

			// The starting transform counts as a match, so a search may return its own argument.
			if (parent != null && parent.name != null && name != null && parent.name.Equals(name)) {
				return parent;
			}
				                                 
			Transform result = null;
			int i;
			// Each direct child's name is tested before the search descends into that child, so
			// the first match in child order wins, ahead of its own descendants. A null name never
			// matches.
			for (i = 0; i < parent.childCount; i++) {
				if(parent.GetChild(i).name.Equals(name)){
					return parent.GetChild(i);
				}
				
				if ( parent.GetChild(i).childCount > 0) {
					result = findChild(parent.GetChild(i), name);
					if (result != null) {
						break;
					}
				}
			}

			return result;
		}
		
	
	}
}
