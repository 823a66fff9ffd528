/*
 * Builds a 2D grid of nodes over a rectangle on the XZ plane centred on this object. A node is
 * walkable when no unWalkable collider overlaps its sphere, and the outer ring is flagged as
 * edges. Awake sizes and fills the grid before Start, which re-tests walkability after
 * C_MazeManager.CreateWalls returns true. Lookups give a node's neighbours, the node under a world
 * point, or the node with given grid coordinates.
 */
using System.Collections.Generic;
using UnityEngine;

public class Grid : MonoBehaviour
{
    public bool displayGridGizmos;
    public LayerMask unWalkable;
    public Vector2 gridWorldSize;
    public float nodeRadius;
    public Node[,] grid;
    public int MaxSize
    {
        // Total node count: a 30 by 20 world size with nodeRadius 0.5 gives 30 x 20 = 600.
        get { return gridSizeX * gridSizeY; }
    }

    float nodeDiameter;
    int gridSizeX, gridSizeY;
    C_MazeManager c_mazeManager;

    private void Awake()
    {
        nodeDiameter = nodeRadius * 2;
        gridSizeX = Mathf.RoundToInt(gridWorldSize.x / nodeDiameter);
        gridSizeY = Mathf.RoundToInt(gridWorldSize.y / nodeDiameter);

        CreateGrid();
        c_mazeManager = GetComponent<C_MazeManager>();
    }

    private void Start()
    {
        if (c_mazeManager.CreateWalls())
        {
            ReFindTheWalkablePath();
        }
    }

    void CreateGrid()
    {
        grid = new Node[gridSizeX, gridSizeY];
        // Node centres sit one unit above the grid's plane in this pass.
        Vector3 worldBottomLeft = transform.position - Vector3.right * gridWorldSize.x / 2 - Vector3.forward * gridWorldSize.y / 2 + Vector3.up;

        for (int x = 0; x < gridSizeX; x++)
        {
            for (int y = 0; y < gridSizeY; y++)
            {
                // Each centre is half a diameter inside its cell, so with diameter 1, column 2
                // sits 2.5 units from the left edge.
                Vector3 worldPoint = worldBottomLeft + Vector3.right * (x * nodeDiameter + nodeRadius) + Vector3.forward * (y * nodeDiameter + nodeRadius);
                bool walkable = !(Physics.CheckSphere(worldPoint, nodeRadius, unWalkable));
                bool isEdge = false;

                if (x == 0 || x == gridSizeX - 1 || y == 0 || y == gridSizeY - 1)
                {
                    isEdge = true;
                }

                grid[x, y] = new Node(walkable, worldPoint, x, y, isEdge);
            }
        }
    }

    void ReFindTheWalkablePath()
    {
        // This pass has no upward offset and updates only walkable. The stored node positions stay
        // as CreateGrid set them.
        Vector3 worldBottomLeft = transform.position - Vector3.right * gridWorldSize.x / 2 - Vector3.forward * gridWorldSize.y / 2;

        for (int x = 0; x < gridSizeX; x++)
        {
            for (int y = 0; y < gridSizeY; y++)
            {
                Vector3 worldPoint = worldBottomLeft + Vector3.right * (x * nodeDiameter + nodeRadius) + Vector3.forward * (y * nodeDiameter + nodeRadius);
                bool walkable = !(Physics.CheckSphere(worldPoint, nodeRadius, unWalkable));

                grid[x, y].walkable = walkable;
            }
        }
    }

    public List<Node> GetNeighbours(Node _node)
    {
        List<Node> neighbours = new List<Node>();

        for (int x = -1; x <= 1; x++)
        {
            for (int y = -1; y <= 1; y++)
            {
                // Skips the node itself. Of the up to eight others, only those inside the grid are
                // kept, so a corner gets 3 and a border node gets 5.
                if (x == 0 && y == 0)
                {
                    continue;
                }

                int checkX = _node.gridX + x;
                int checkY = _node.gridY + y;

                if (checkX >= 0 && checkX < gridSizeX && checkY >= 0 && checkY < gridSizeY)
                {
                    neighbours.Add(grid[checkX, checkY]);
                }
            }
        }

        return neighbours;
    }

    public Node GetNodeFromWorldPosition(Vector3 _worldPosition)
    {
        // Uses the world position directly, so the mapping matches the grid only when this object
        // sits at x = z = 0.
        float percentX = (_worldPosition.x + gridWorldSize.x / 2) / gridWorldSize.x;
        float percentY = (_worldPosition.z + gridWorldSize.y / 2) / gridWorldSize.y;

        percentX = Mathf.Clamp01(percentX);
        percentY = Mathf.Clamp01(percentY);

        // Mathf.RoundToInt rounds halves to even: with 30 columns and x = 0, 29*0.5 = 14.5 gives
        // column 14.
        int x = Mathf.RoundToInt((gridSizeX - 1) * percentX);
        int y = Mathf.RoundToInt((gridSizeY - 1) * percentY);

        return grid[x, y];
    }

    public Node GetRightWorldPositionForCreatingMaze(int _gridX, int _gridY)
    {
        Node node = null;

        // Linear scan over every node; returns null when no node has those coordinates.
        foreach (Node tnode in grid)
        {
            if (tnode.gridX == _gridX && tnode.gridY == _gridY)
            {
                node = tnode;
                break;
            }
        }

        return node;
    }
}
