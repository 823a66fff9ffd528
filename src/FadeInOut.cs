/*
 * Fades the images under fadeObj[0] in or out by alpha over a set time, and toggles fadeObj[1] as
 * a game-over panel. Start caches the child Images of the first object. Fade activates everything
 * and sets the direction. Update then advances a 0..1 progress value each frame, writes the lerped
 * alpha to each cached image, and deactivates the group once a fade-out passes zero.
 */
using UnityEngine;
using UnityEngine.UI;

public class FadeInOut : MonoBehaviour
{

    public GameObject[] fadeObj;

    Image[] fadeImg_firstChildren;
    /// <summary>
    /// Holds the same array reference as fadeImg_firstChildren, so the RGB read in Update is each
    /// image's current colour and only alpha changes.
    /// </summary>
    Image[] originColor_first;

    bool isInTransition;
    float transition;
    bool isShowing;
    float duration;

    // Use this for initialization
    void Start()
    {
        int firstChCount = fadeObj[0].transform.GetChildCount();

        if (firstChCount > 0)
        {
            fadeImg_firstChildren = new Image[firstChCount];

            for (int i = 0; i < firstChCount; i++)
            {
                fadeImg_firstChildren[i] = fadeObj[0].transform.GetChild(i).GetComponent<Image>();
            }

            originColor_first = fadeImg_firstChildren;
        }
    }

    public void Fade(bool showing, float duration)
    {
        DontDestroyOnLoad(this);
        ActivityByTransition(true);

        isShowing = showing;
        isInTransition = true;
        this.duration = duration;
        // Fading in starts from fully transparent and fading out from fully opaque.
        transition = (isShowing) ? 0 : 1;
    }

    void Update()
    {
        if (Input.GetKeyDown(KeyCode.T))
        {
            Fade(true, 0.25f);
        }

        if (Input.GetKeyDown(KeyCode.G))
        {
            Fade(false, .25f);
            ActivityOfGameOverPannel(false);
        }

        if (!isInTransition)
            return;

        // Progress moves by 1/duration per second. With duration 0.25 that is 4 per second, about
        // 0.067 per frame at 60 fps, so a fade takes about 15 frames.
        transition += (isShowing) ? Time.deltaTime * (1 / duration) : -Time.deltaTime * (1 / duration);

        for (int i = 0; i < fadeImg_firstChildren.Length; i++)
        {
            fadeImg_firstChildren[i].color = Color32.Lerp(new Color(originColor_first[i].color.r, originColor_first[i].color.g, originColor_first[i].color.b, 0), new Color(originColor_first[i].color.r, originColor_first[i].color.g, originColor_first[i].color.b, 1), transition);
        }

        // The stop test is strict, so the last frame overshoots past 0 or 1. The lerp clamps its
        // factor, leaving alpha at exactly 0 or 1.
        if (transition > 1.0f || transition < 0.0f)
        {
            isInTransition = false;
            if (transition <= 0.0f)
            {
                ActivityByTransition(false);
            }
        }
    }

    void ActivityByTransition(bool _bool)
    {
        if (_bool)
        {
            for (int i = 0; i < fadeImg_firstChildren.Length; i++)
            {
                fadeImg_firstChildren[i].gameObject.SetActive(true);
            }

            ActivityOfGameOverPannel(true);
            fadeObj[0].gameObject.SetActive(true);
        }
        else
        {
            for (int i = 0; i < fadeImg_firstChildren.Length; i++)
            {
                fadeImg_firstChildren[i].gameObject.SetActive(false);
            }

            fadeObj[0].gameObject.SetActive(false);
        }
    }

    public void ActivityOfGameOverPannel(bool _bool)
    {
        if (_bool)
        {
            fadeObj[1].SetActive(true);
        }
        else
        {
            fadeObj[1].SetActive(false);
        }
    }
}
