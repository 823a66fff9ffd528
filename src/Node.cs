/*
 * Grid cell for path search: walkability, world position and grid coordinates, plus costs and a
 * parent link. CompareTo and HeapIndex let a heap order the cells.
 */
using UnityEngine;
using System;

public class Node : IHeapItem<Node>{

	public bool isEdge;
	public bool walkable;
	public Vector3 worldPosition;
	public int gridX;
	public int gridY;

	public int gCost;
	public int hCost;
	public Node parent;
	int heapIndex;

	public Node(bool _walkable, Vector3 _worldPosition, int _gridX, int _gridY, bool _isEdge)
	{
		walkable = _walkable;
		worldPosition = _worldPosition;
		gridX = _gridX;
		gridY = _gridY;
		isEdge = _isEdge;
	}
	public int fCost
	{
		get
		{
			return gCost + hCost;
		}
	}

	public int HeapIndex
	{
		get
		{
			return heapIndex;
		}
		set
		{
			heapIndex = value;
		}
	}

	/// <summary>
	/// Lower fCost ranks higher, with ties broken by lower hCost. fCost 10 against 12 compares as
	/// -1 and is returned as 1.
	/// </summary>
	public int CompareTo(Node nodeToCompare)
	{
		int compare = fCost.CompareTo(nodeToCompare.fCost);
		if(compare == 0)
		{
			compare = hCost.CompareTo(nodeToCompare.hCost);
		}
		return -compare;
	}
}
