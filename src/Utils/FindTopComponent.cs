/*
 * Walks up the transform hierarchy to find the nearest ancestor that carries a given MonoBehaviour
 * type.
 */
using UnityEngine;

namespace utils
{
	public class FindTopComponent
	{
		public FindTopComponent()
		{
			
		}
		
		/// <summary>
		/// The search starts at root's parent, never root itself, and returns null once it passes
		/// the top of the hierarchy.
		/// </summary>
		public static T findParent<T>(Transform root) where T : MonoBehaviour 
		{
			if (root.parent != null) {

                T component = root.parent.GetComponent<T>();
                if (component != null) {
					return component;
                } else {
                    return findParent<T>(root.parent);
				}

			}
			return null;
		}
	}
    
}
