/*
 * Pairs a hero's Guid with its power in a mutable value type.
 */
using System;

public struct HeroPowerUnit
{
	public Guid idx;
	public int power;
	
	public HeroPowerUnit (Guid idx, int power) 
	{
		this.idx = idx;
		this.power = power;
	}
}
