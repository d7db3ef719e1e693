/*
 * Rule states with explicit values 0 to 2; Pending is the zero default.
 */
using System;

namespace DrasaNia.Framework
{ 
	public enum SourceStatus
	{
		Pending = 0,  //待核准
		Release = 1,  //发布的规则
		Obsolete = 2  //过时的规则
	}
}
