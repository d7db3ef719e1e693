/*
 * Keeps the one item info frame (UIIconFrameInfo) that icon screens show next to a pressed icon:
 * GetEquipInfoObj hands it out shown, made on first use from INFO_PREFAB; PoolEquipInfoObj hides
 * it again.
 */
using UnityEngine;

namespace ui
{
    public class IconInfoComCache
    {
        public const string INFO_PREFAB = "prefabs/menuRes/UIIconFrameInfo";

        private static IconInfoComCache instance;

        private GameObject frame;

        public static IconInfoComCache GetInstance()
        {
            if (instance == null)
            {
                instance = new IconInfoComCache();
            }
            return instance;
        }

        public GameObject GetEquipInfoObj()
        {
            if (frame == null)
            {
                Object res = Resources.Load(INFO_PREFAB);
                if (res == null)
                {
                    return null;
                }
                frame = Object.Instantiate(res) as GameObject;
            }
            frame.SetActive(true);
            return frame;
        }

        public void PoolEquipInfoObj()
        {
            if (frame != null)
            {
                frame.SetActive(false);
            }
        }
    }
}
