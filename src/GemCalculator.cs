/*
 * Converts resource amounts and durations into gem prices by piecewise-linear interpolation over
 * fixed breakpoint tables. GetGemForResource chooses a table by resource type and passes gem costs
 * through unchanged. GetGemForHeroRegenTime runs the time table and multiplies the result by five.
 * Several of the price methods return a flat zero.
 */
using System;
using model;

public class GemCalculator
{
	
	public GemCalculator()
	{
		
	}
                
	/// <summary>
	/// Each segment's step, meaning resources per gem, is computed in integer division before the
	/// floating-point division, and the sum is floored. For 550: the step is (1000-100)/(5-1)=225,
	/// so 450/225+1 gives 3.
	/// </summary>
	private static int GetGemForNormalResource(int resources)
	{
		int[] keys = new int[]{
			100,
			1000,
			10000,
			100000,
			1000000,
			10000000
		};

		int[] values = new int[]{
			 1,
			 5,
			 25,
			 125,
			 600,
			 3000
		};
		
		int len = 6;

		if(resources < 0){
			return 0;
		}

		if(resources == 0){
			return 0;
		}
		
		if (resources <= keys[0]) {
			return values[0];
		}

		for (int i = 1; i < len - 1; i++) {
			if(resources <= keys[i]) {
				return (int)Math.Floor((1.0 * (resources - keys[i - 1])) / ((keys[i] - keys[i - 1]) / (values[i] - values[i - 1])) + values[i - 1]);
			}
		}

		// Amounts above the fifth breakpoint fall through to the last segment, which keeps
		// extrapolating past 10000000 with no cap.
		return (int)Math.Floor(1.0 * (resources - keys[len - 2]) / ((keys[len - 1] - keys[len - 2]) / (values[len - 1] - values[len - 2])) + values[len - 2]);

	}

	/// <summary>
	/// Uses the same scheme on breakpoints ten times lower, and only for gold. For 5: the step is
	/// (10-1)/(5-1)=2, so 4/2+1 gives 3.
	/// </summary>
	private static int GetGemForSpResource(int resources)
	{
		int[] keys = new int[]{
			1,
			10,
			100,
			1000,
			10000,
			100000
		};
		
		int[] values = new int[]{
			1,
			5,
			25,
			125,
			600,
			3000
		};
		
		int len = 6;
		
		if(resources < 0){
			return 0;
		}

		if(resources == 0){
			return 0;
		}
		
		if (resources <= keys[0]) {
			return values[0];
		}
		
		for (int i = 1; i < len - 1; i++) {
			if(resources <= keys[i]) {
				return (int)Math.Floor((1.0 * (resources - keys[i - 1])) / ((keys[i] - keys[i - 1]) / (values[i] - values[i - 1])) + values[i - 1]);
			}
		}
		
		return (int)Math.Floor(1.0 * (resources - keys[len - 2]) / ((keys[len - 1] - keys[len - 2]) / (values[len - 1] - values[len - 2])) + values[len - 2]);
	}
	
	public static int GetGemForResource(ResourceCost r)
	{
		// A cost of zero or less is free whatever its type.
		if (r.getCost() <= 0) return 0;
		int gem = 0;
		if(r.getType() == GameResource.GEM) 	{
			return r.getCost();
		}
		
		if(r.getType() == GameResource.GOLD)
			gem = GetGemForSpResource(r.getCost());
		else 
			gem = GetGemForNormalResource(r.getCost());
		
		return gem;
	}

	/// <summary>
	/// Durations above 86400 keep growing along the last segment with no cap. For 1830: the step is
	/// 3540/19=186, and 1770/186+1=10.5 floors to 10.
	/// </summary>
	private static int GetGemForTime(int time)
	{
		int[] keys = new int[]{
			60,
			3600,
			86400,
			604800
		};
		
		int[] values = new int[]{
			1,
			20,
			260,
			1000
		};
		
		int ret = 0;
		
		int len = 4;
		
		int resources = time;

		if(resources < 0){
			ret = 0;
		}else if(resources == 0){
			ret = 0;
		}else if(resources <= keys[0]) {
			ret = 1;
		}else if (resources <= keys[1]) {
			ret = (int)Math.Floor(1.0 * (resources - keys[0])  / ((keys[1] - keys[0]) / (values[1] - values[0])) + values[0]);
		}else if (resources <= keys[2]) {
			ret = (int)Math.Floor(1.0 * (resources - keys[1]) / ((keys[2] - keys[1]) / (values[2] - values[1])) + values[1]);
		}else {
			ret = (int)Math.Floor(1.0 * (resources - keys[2]) / ((keys[3] - keys[2]) / (values[3] - values[2])) + values[2]);
		}
		
		return ret;
	}
	
	public static int GetGemForHeroRegenTime(float time)
	{
		if(time <= 0){
			return 0;
		}

		// The float is truncated here, so 0.5 passes the check above yet is priced at 0.
		int step = GetGemForTime((int)time);
		var value = step * 5;
		return value;
	}

	public static int GetGemForTavernCapacity()
	{
		return 0;
	}

	public static int GetGemForRecoverEnergy()
	{
		return 0;
	}

	public static int GetGemForResetArenaEnergy()
	{
		return 0;
	}

	public static int GetGemForRefreshArena()
	{
		return 0;
	}
}
