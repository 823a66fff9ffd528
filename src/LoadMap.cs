/*
 * Loads a JSON text asset of integers from Resources when the object wakes, and reshapes it into a
 * square grid. The static Stage_data holds the raw array shared by every instance. DataProcess
 * fills processedData, volumeOfData and sqrtDataLength from that array, so Stage_data must be
 * loaded first.
 */
using UnityEngine;

public class LoadMap : MonoBehaviour
{
    public class Data
    {
        public int[] stage_data;

        public Data(int[] _data)
        {
            stage_data = _data;
        }
    }
    public static Data Stage_data;
    public int[,] processedData;
    public int volumeOfData;
    public int sqrtDataLength;
    public bool isLoaded;
    private void Awake()
    {
        LoadMapData();
    }
    public bool LoadMapData()
    {
        // The resource name is built by string concatenation, giving "map_data5".
        string filePath = "map_data" + 5;
        Stage_data = LoadResourceTextfile(filePath);
        processedData = DataProcess();
        if (processedData == null)
        {
            Debug.Log("fail loading data");
        }
        isLoaded = true;
        return isLoaded;
    }
    public int[,] DataProcess()
    {
        int dataLength = Stage_data.stage_data.Length;
        volumeOfData = dataLength;

        int[,] temp = null;

        if (dataLength > 0)
        {
            // The side is the floor of the square root, and any values past side*side are dropped:
            // 10 values give a 3x3 grid and the tenth is unused.
            int x_bound = (int)Mathf.Sqrt(dataLength);
            sqrtDataLength = x_bound;
            // 2차원 배열의 row column길이는 같음 


            temp = new int[x_bound, x_bound];
            int counter = 0;
            for (int i = 0; i < x_bound; i++)
            {
                for (int j = 0; j < x_bound; j++)
                {
                    temp[i, j] = Stage_data.stage_data[counter];
                    counter++;
                }

            }


        }


        return temp;
    }
    public static Data LoadResourceTextfile(string path)
    {
        // Resources.Load takes a path without an extension, so any ".json" is removed first.
        string filePathWithoutExtension = path.Replace(".json", string.Empty);

        TextAsset targetFile = Resources.Load<TextAsset>(filePathWithoutExtension);
        Data dataAsJson = JsonUtility.FromJson<Data>(targetFile.text);
        return dataAsJson;
    }
}
