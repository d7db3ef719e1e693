/*
 * Waits until the game config is ready, then writes every distinct character used in hero and item
 * names into the attached UILabel, so the font already holds those glyphs. On a later frame it
 * destroys its own GameObject.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text;
using UnityEngine;
using DrasaNia.Framework;

public class LabelCacher : MonoBehaviour
{
    bool inited = false;
    private HashSet<char> wordSet = new HashSet<char>();
	// Use this for initialization
	void Start ()
    {
	
	}
	
	// Update is called once per frame
	void Update ()
    {
        if (model.GameManager.getInstance().getConfig() != null
            && model.GameManager.getInstance().getConfig().isReady
            && !inited)
        {
            // Set before the work so the collection runs exactly once; the else branch then
            // destroys the object on the next frame.
            inited = true;
            UILabel tar = transform.GetComponent<UILabel>();
            StringBuilder sb = new StringBuilder();

            SourceCache<CYMEZO.Game.HeroSource>.GetSourceList().ToList().ForEach(
                u =>
                {

                    foreach (char c in u.Name.ToCharArray())
                    {
                        wordSet.Add(c);
                    }
                }
                );

            SourceCache<CYMEZO.Game.ItemSource>.GetSourceList().ToList().ForEach(
                u =>
                {

                    foreach (char c in u.Name.ToCharArray())
                    {
                        wordSet.Add(c);
                    }
                }
                );

            // The HashSet removes duplicates, so each character appears once. The order of the
            // characters is not specified.
            foreach (char c in wordSet)
            {
                sb.Append(c);
            }

            if (tar != null)
            {
                tar.text = sb.ToString();
            }
        }
        else if(inited)
        {
            DestroyImmediate(transform.gameObject);
        }
	}
}
