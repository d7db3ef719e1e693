/*
 * Scene loader with Start and Update steps and the same progress queries as ISceneProgress.
 */
using UnityEngine;

namespace CYMEZO.Scene
{
	public interface ISceneLoader
	{
		void Start();
		void Update();

		int currentProgress();
		int totalProgress();
		bool isDone();
		bool isStart();
	}
}
