/*
 * A UIGrid that orders its children by numeric name and offsets every cell by delta rows or
 * columns.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class RecycleGrid : UIGrid {
	
	public int delta = 0;

	/// <summary>
	/// Child names must parse as integers, so "2" sorts before "10".
	/// </summary>
	public static int SortByID(Transform a , Transform b){
		return int.Parse(a.name).CompareTo(int.Parse(b.name));
	}

	protected override void Sort (List<Transform> list)
	{
		list.Sort(SortByID);
	}

	protected override Vector3 GetPosition (int x, int y, float depth)
	{
		//x 第几列 y第几行
		if(arrangement == Arrangement.Horizontal){
			return new Vector3(cellWidth * x, -cellHeight * (delta + y), depth);
		}
		return new Vector3(cellWidth * (delta + y), -cellHeight * x, depth);
	}
}
