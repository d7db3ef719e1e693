/*
 * A view that carries template objects (hero heads, item icons, shop icons) which its manager
 * copies into lists. dynamicComponents holds the templates; cache[i] is built on first use and
 * holds a copy of template i, parented under the view so that it goes away with it. A missing
 * template leaves its cache slot null.
 */
using System.Collections.Generic;
using UnityEngine;

namespace ui
{
    public class UIWithDynamicComponent : UIComponent
    {
        public GameObject[] dynamicComponents;

        private LinkedList<GameObject>[] caches;

        protected LinkedList<GameObject>[] cache
        {
            get
            {
                if (caches == null)
                {
                    int count = dynamicComponents == null ? 0 : dynamicComponents.Length;
                    caches = new LinkedList<GameObject>[count];
                    for (int i = 0; i < count; i++)
                    {
                        if (dynamicComponents[i] == null)
                        {
                            continue;
                        }
                        GameObject copy = Instantiate(dynamicComponents[i]) as GameObject;
                        copy.transform.parent = transform;
                        copy.transform.localScale = Vector3.one;
                        caches[i] = new LinkedList<GameObject>();
                        caches[i].AddLast(copy);
                    }
                }
                return caches;
            }
        }
    }
}
