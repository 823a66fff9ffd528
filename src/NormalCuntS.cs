/*
 * Defines the shape of per-country server records, and a helper that lets JsonUtility read and
 * write arrays by wrapping them in an object.
 */
using UnityEngine;
/// <summary>
/// Serializable with public fields so JsonUtility fills them by matching JSON keys; every value is
/// kept as a string.
/// </summary>
[System.Serializable]
public class normalCuntS
{
     public string B_classification;
     public string  CountryNameK;
    public string  CountryNameE;
    public string CountryFlag;
    public string TUCount;
    public string Tendency;
    public string PolicePower;
    public string PrisonerPower;
    public string TPCount;
    public string TNCount;
    public string TTCount;
    public string PolicianPow;
    public string antiCount;
    public string PWage;
    public string AnitiWage;
    public string TWage;
    public string AntiUCount;
    public string AntiPow;
    public string AntiCoins;
    public string UCount;
    public string Pow;
    public string Coins;
    public string TTCoins;
    public string CountryTCoins;
}

public class JsonHelper
{
    public static T[] getJsonArray<T>(string json)
    {
        // JsonUtility cannot parse a top-level array, so "[{...},{...}]" becomes { "array":
        // [{...},{...}]} and is read through Wrapper.
        string newJson = "{ \"array\": " + json + "}";
        Wrapper<T> wrapper = JsonUtility.FromJson<Wrapper<T>>(newJson);
        return wrapper.array;
    }
    public static string arrayToJson<T>(T[] array)
    {
        Wrapper<T> wrapper = new Wrapper<T>();
        wrapper.array = array;
        // Output is the wrapped form {"array":[...]}, not a bare array.
        return JsonUtility.ToJson(wrapper);
    }
    [System.Serializable]
    private class Wrapper<T>
    {
        public T[] array;
    }
}
