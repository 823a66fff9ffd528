using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The robots' mover: finds an A* path over the scene's Grid and walks it, one waypoint after
/// another at its speed, keeping its own height.
/// </summary>
public class Unit : MonoBehaviour
{
    public float speed = 4f;

    Grid grid;
    MyRobort robort;
    List<Vector3> path = new List<Vector3>();
    Coroutine followPath;

    void Awake()
    {
        grid = FindObjectOfType<Grid>();
        robort = GetComponent<MyRobort>();
    }

    /// <summary>
    /// True when a path to the destination was found and taken; false (and the current path kept)
    /// when the destination is unwalkable or cannot be reached.
    /// </summary>
    public bool MoveTowardTarget(Vector3 _destination)
    {
        List<Vector3> newPath = FindPath(transform.position, _destination);
        if (newPath == null)
            return false;

        path = newPath;
        if (followPath != null)
            StopCoroutine(followPath);
        followPath = StartCoroutine(FollowPath());
        return true;
    }

    IEnumerator FollowPath()
    {
        foreach (Vector3 waypoint in path.ToArray())
        {
            while (true)
            {
                // A robot that is out of play stands still.
                if (robort == null || !robort.isGameOver)
                {
                    Vector3 target = new Vector3(waypoint.x, transform.position.y, waypoint.z);
                    transform.position = Vector3.MoveTowards(transform.position, target, speed * Time.deltaTime);
                    if (transform.position == target)
                        break;
                }
                yield return null;
            }
        }
        followPath = null;
    }

    public List<Vector3> FindPath(Vector3 _startPos, Vector3 _targetPos)
    {
        Node startNode = grid.GetNodeFromWorldPosition(_startPos);
        Node targetNode = grid.GetNodeFromWorldPosition(_targetPos);
        if (!targetNode.walkable)
            return null;

        Heap<Node> openSet = new Heap<Node>(grid.MaxSize);
        HashSet<Node> closedSet = new HashSet<Node>();
        startNode.gCost = 0;
        startNode.hCost = GetDistance(startNode, targetNode);
        startNode.parent = null;
        openSet.Add(startNode);

        while (openSet.Count > 0)
        {
            Node currentNode = openSet.RemoveFirst();
            closedSet.Add(currentNode);

            if (currentNode == targetNode)
                return RetracePath(startNode, targetNode);

            foreach (Node neighbour in grid.GetNeighbours(currentNode))
            {
                if (!neighbour.walkable || closedSet.Contains(neighbour))
                    continue;

                int newCost = currentNode.gCost + GetDistance(currentNode, neighbour);
                bool inOpenSet = openSet.Contains(neighbour);
                if (newCost < neighbour.gCost || !inOpenSet)
                {
                    neighbour.gCost = newCost;
                    neighbour.hCost = GetDistance(neighbour, targetNode);
                    neighbour.parent = currentNode;
                    if (!inOpenSet)
                        openSet.Add(neighbour);
                    else
                        openSet.UpdateItem(neighbour);
                }
            }
        }
        return null;
    }

    List<Vector3> RetracePath(Node _startNode, Node _endNode)
    {
        List<Vector3> waypoints = new List<Vector3>();
        for (Node node = _endNode; node != _startNode; node = node.parent)
            waypoints.Add(node.worldPosition);
        waypoints.Reverse();
        return waypoints;
    }

    /// <summary>
    /// 14 for a diagonal step and 10 for a straight one.
    /// </summary>
    int GetDistance(Node _nodeA, Node _nodeB)
    {
        int dstX = Mathf.Abs(_nodeA.gridX - _nodeB.gridX);
        int dstY = Mathf.Abs(_nodeA.gridY - _nodeB.gridY);
        if (dstX > dstY)
            return 14 * dstY + 10 * (dstX - dstY);
        return 14 * dstX + 10 * (dstY - dstX);
    }
}
