/*
 * Marks a renderer whose textures MaterialUtils may unload: path[i] is the resource path of the
 * texture of material i, loaded again by reloadAllMaterial.
 */
using UnityEngine;

namespace utils
{
    public class TexturePathRecorder : MonoBehaviour
    {
        public string[] path;
    }
}
