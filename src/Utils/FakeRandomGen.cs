/*
 * Holds an integer range and draws values within it from Unity's global random generator.
 */
using System;
using UnityEngine;

namespace utils
{
	public class FakeRandomGen
	{
		//  ModNumer
		private const int MOD = 32768;
		private const int LINEAR_MULTI = 1103515245;
		private const int OFFSET = 12345;
		// seed
		private int seed;
		private int high;
		private int low;
		
		public FakeRandomGen(int low, int high, int seed) 
		{
			if(high <= low)
			{
				throw new System.Exception("error random range!");
			}
			
			this.high = high;
			this.low = low;
			seed = UnityEngine.Random.Range(0, 100);
			
		}
		
		private int rand(int seed)
		{
			return (seed * LINEAR_MULTI + OFFSET) % MOD;
		}
		
		/// <summary>
		/// Unity's integer Range excludes high, so with low 1 and high 4 the results are 1, 2 or 3.
		/// </summary>
		public int next()
		{
			return UnityEngine.Random.Range(low, high);
		}
	}
}
