/*
 * Recursive helpers that walk a transform tree. One sets a render queue on the material of every
 * particle system. The other two unload and reload main textures on nodes that carry a
 * TexturePathRecorder, whose path list maps to the renderer's material slots by index.
 */
using UnityEngine;

namespace utils
{
	public class MaterialUtils
	{
		public MaterialUtils()
		{
		}

		public static void SetParticleRenderQueue(Transform particle, int rq) {
			if(particle != null) {
				if(particle != null && particle.particleSystem != null) {
					// Reading Renderer.material gives this renderer its own material instance, so
					// the queue change does not affect the shared material asset.
					particle.particleSystem.renderer.material.renderQueue = rq;
				}


				if(particle.childCount > 0) {
					for(int i=0; i<particle.childCount; i++) {
						SetParticleRenderQueue(particle.GetChild(i), rq);
					}
				}
			}
		}

		// 释放一个节点下面子节点下所有的texture材质球（ps: 材质球可以使用的texture只是这个节点的所有子节点的texture）
		public static void releaseAllMaterial(Transform root) {
			if(root != null) {
				int childCount = root.childCount;

				// Children are handled before the node itself.
				for(int i = 0; i < childCount; ++i) {
					releaseAllMaterial(root.GetChild(i));
				}

				// Only nodes tagged with a recorder are released, so that reloadAllMaterial can
				// restore their textures from the recorded paths.
				if(root.renderer != null && root.GetComponent<TexturePathRecorder>() != null && root.renderer.material != null
			      && root.renderer.material != null && root.renderer.material.mainTexture != null){


					Texture t = root.renderer.material.mainTexture;

					Resources.UnloadAsset(t);
				}
			}
		}

		public static void reloadAllMaterial(Transform root) {
			if(root != null) {
				int childCount = root.childCount;
				
				for(int i = 0; i < childCount; ++i) {
					reloadAllMaterial(root.GetChild(i));
				}

				if(root.renderer!=null && root.renderer.material != null) {
					TexturePathRecorder re = root.GetComponent<TexturePathRecorder>();
					if(re != null) {
						int count = re.path.Length;
						for(int i = 0; i < count; ++i) {
							// path[i] goes into materials[i], so the recorder must not list more
							// paths than the renderer has materials.
							root.renderer.materials[i].mainTexture = Resources.Load(re.path[i]) as Texture;
						}
					}
				}
			}
		}

	}
}
