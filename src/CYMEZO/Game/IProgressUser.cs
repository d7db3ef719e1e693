/*
 * Owner of progress entries of type T, where T must implement IProgress, along with a read-only
 * progress type and a track list.
 */
using System;
using System.Collections.Generic;


namespace CYMEZO.Game
{

	public interface IProgressUser<T> where T : IProgress
	{ 
		ProgressType ProgressType { get; }

		List<T> ProgressList { get; set; }		
		List<ProgressTrack> ProgressTrackList { get; set; }

	}

}
