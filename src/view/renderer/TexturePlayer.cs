/*
 * Renderers of bullets and effects, and the frame player they use: the frames prefix + index
 * (count of them, width by height each) are shown one after another on the owner's material,
 * from the first again after the last when looping.
 */
using UnityEngine;

namespace view.renderer
{
    public interface IRenderer
    {
        void reset();
        void update(Transform unit);
    }

    public class TexturePlayer
    {
        private readonly string prefix;
        public readonly int width;
        public readonly int height;
        private readonly int count;
        private readonly Transform owner;
        public readonly float scale;
        private readonly bool loop;
        private int index = -1;

        public TexturePlayer(string prefix, int width, int height, int count, Transform owner, float scale, bool loop)
        {
            this.prefix = prefix;
            this.width = width;
            this.height = height;
            this.count = count;
            this.owner = owner;
            this.scale = scale;
            this.loop = loop;
        }

        public int getIndex()
        {
            return index;
        }

        /// <summary>
        /// Shows the next frame; without looping the last one stays.
        /// </summary>
        public void playNext()
        {
            if (count <= 0)
                return;
            if (index + 1 < count)
                index++;
            else if (loop)
                index = 0;
            else
                return;
            if (owner != null && owner.renderer != null)
                owner.renderer.material.mainTexture = Resources.Load(prefix + index) as Texture;
        }
    }
}
