using UnityEngine;

/// <summary>
/// Builds the maze on the Grid object from LoadMap's data: one wall for each cell that holds 1.
/// </summary>
public class C_MazeManager : MonoBehaviour
{
    // A pivot whose child holds WallController, a renderer and a collider.
    public GameObject wallPrefab;

    /// <summary>
    /// Returns whether any wall was made, so Grid knows to check walkability again.
    /// </summary>
    public bool CreateWalls()
    {
        Grid grid = GetComponent<Grid>();
        int[,] data = GetComponent<LoadMap>().processedData;
        if (data == null)
            return false;

        bool isCreated = false;
        for (int x = 0; x < data.GetLength(0); x++)
        {
            for (int y = 0; y < data.GetLength(1); y++)
            {
                Node node = grid.GetRightWorldPositionForCreatingMaze(x, y);
                if (data[x, y] != 1 || node == null)
                    continue;

                GameObject wall = Instantiate(wallPrefab);
                wall.name = "wall_" + x + "_" + y;
                wall.transform.SetParent(transform);
                wall.transform.position = new Vector3(node.worldPosition.x, transform.position.y, node.worldPosition.z);
                isCreated = true;
            }
        }
        return isCreated;
    }
}
