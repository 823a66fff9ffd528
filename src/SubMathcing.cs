/*
 * Finds the scene's MatchingSystem at startup and forwards GoMathcing calls to its ShowMatching
 * method.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityEngine.Networking;

public class SubMathcing : MonoBehaviour
{
    public MatchingSystem msSystem;

    void Start () {
        msSystem = FindObjectOfType<MatchingSystem>();
    }

    public void GoMathcing()
    {
        msSystem.ShowMatching();
    }
}
