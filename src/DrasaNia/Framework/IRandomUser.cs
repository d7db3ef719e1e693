/*
 * Owner of a System.Random instance, which InitializeRandom sets up.
 */
using System;  

namespace DrasaNia.Framework
{
	public interface IRandomUser
	{ 
		Random Random { get; set; }
		void InitializeRandom();
	}
}
