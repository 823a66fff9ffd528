/*
 * Drives a loading overlay that survives scene loads: a spinning icon, a background bar that fades
 * in while collapsing to an 80-pixel strip, a second image that fades after it, and an animated
 * loading text. SetLoading shows the overlay and starts the fade-in and the text loop.
 * FinishLoading shows a message, grows the bar back toward full screen and schedules the fade-out
 * and hiding. Update runs the size and alpha animation only while the stop, loading and transition
 * flags are all set.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class RotationT : MonoBehaviour
{
    public Text loadingText;
    public GameObject loadingImg;
    public GameObject subLoadingP;
    public Image subLoadingImg;
    public RectTransform loadingBackImg;
    bool isLoading = false;
    public bool isLoadingBack = false;

    Coroutine loadingTextRoutine;
    Coroutine fadeOutAndHide;
    string msg;

    bool isStop;

    bool isInTransition;
    float transition;
    float anotherTransition;

    bool isShowing;
    float duration;

    void Update()
    {
        if (Input.GetKeyDown(KeyCode.T))
        {
            FinishLoading();

        }
        if(Input.GetKeyDown(KeyCode.E))
        {
            SetLoading();
        }

        if (loadingImg != null)
        {
            // Spins at 200 degrees per second whenever the icon is assigned, independent of the
            // flags below.
            loadingImg.transform.Rotate(Vector3.back * 200f * Time.deltaTime);
        }

        if (!isStop) return;
        if (!isLoading) return;
        if (!isInTransition) return;

        if (isLoadingBack)
        {
            float height = Screen.height;
            float currentHeight = loadingBackImg.sizeDelta.y;

            // Grows by 20*deltaTime of its own height each frame, about a third at 60 fps, capped
            // at the screen height.
            currentHeight += currentHeight * (20f * Time.deltaTime);

            if (currentHeight > height) currentHeight = height;

            loadingBackImg.sizeDelta = new Vector2(loadingBackImg.sizeDelta.x, currentHeight);
        }
        else
        {
            float currentHeight = loadingBackImg.sizeDelta.y;

            // Shrinks by the same fraction. When deltaTime is above 0.05 the result goes negative,
            // and the floor of 80 catches it.
            currentHeight -= currentHeight * (20f * Time.deltaTime);

            if (currentHeight < 80f) currentHeight = 80f;

            loadingBackImg.sizeDelta = new Vector2(loadingBackImg.sizeDelta.x, currentHeight);
        }



        transition += isShowing ? Time.deltaTime * (1 / duration) : -Time.deltaTime * (1 / duration);
        loadingBackImg.GetComponent<Image>().color = Color32.Lerp(new Color(1, 1, 1, 0), new Color(1, 1, 1, 1), transition);


        // The second image starts moving only once the first transition has passed its end, so the
        // two fade one after the other.
        if (transition < 0.0f || transition > 1.0f)
        {
            anotherTransition += isShowing ? Time.deltaTime * (1 / duration) : -Time.deltaTime * (1 / duration);
            subLoadingImg.color = Color32.Lerp(new Color(1, 1, 1, 0), new Color(1, 1, 1, 1), anotherTransition);
        }

        // Both values must overshoot the same end before the animation stops.
        if ((transition < 0.0f && anotherTransition < 0.0f) || (transition > 1.0f && anotherTransition > 1.0f))
        {
            isInTransition = false;
        }
    }

    void Start()
    {
        DontDestroyOnLoad(this);

        subLoadingImg = subLoadingP.transform.GetChild(0).GetComponent<Image>();
    }

    void Fade(bool showing, float duration)
    {
        isShowing = showing;
        isInTransition = true;
        this.duration = duration;
        transition = (isShowing) ? 0 : 1;
        anotherTransition = (isShowing) ? 0 : 1;
    }

    public void SetMsg(string _str)
    {
        msg = _str;
    }

    public void SetLoading()
    {
        if (isInTransition) return;

        float height = Screen.height;
        float currentHeight = loadingBackImg.sizeDelta.y;

        if (currentHeight != height)
        {
            loadingBackImg.sizeDelta = new Vector2(loadingBackImg.sizeDelta.x, height);
        }

        if (!loadingBackImg.transform.gameObject.activeSelf)
        {
            loadingBackImg.transform.gameObject.SetActive(true);
        }
        if (!subLoadingP.activeSelf)
        {
            subLoadingP.SetActive(true);
        }

        // A finish still winding down would hide the overlay of this new loading.
        if (fadeOutAndHide != null) StopCoroutine(fadeOutAndHide);

        isStop = true;
        isLoading = true;
        isLoadingBack = false;

        // While the text loop still runs, a repeat call resets only the overlay and flags, without
        // restarting the fade.
        if (loadingTextRoutine == null)
        {
            Fade(true, .25f);
            loadingTextRoutine = StartCoroutine(LoadingText());
        }
    }

    public void FinishLoading()
    {
        // A finish that comes during the fade-in waits for it to end instead of being lost.
        if (isInTransition)
        {
            StartCoroutine(FinishAfterTransition());
            return;
        }

        // The message is kept after use, so later finishes show the same text until SetMsg changes
        // it.
        if (msg == null || msg == string.Empty) msg = "complete";
        isLoading = true;

        if (loadingTextRoutine != null)
        {
            StopCoroutine(loadingTextRoutine);
        }
        // Cleared so the next SetLoading starts a fresh fade-in and text loop.
        loadingTextRoutine = null;

        isLoadingBack = true;

        loadingText.text = msg;

        fadeOutAndHide = StartCoroutine(FadeOutAndHide());
    }

    IEnumerator FinishAfterTransition()
    {
        while (isInTransition) yield return null;
        FinishLoading();
    }

    IEnumerator FadeOutAndHide()
    {
        // The message stays for one second. The bar then fades out over 1.25 s and is hidden, and
        // the second image fades over the next 1.25 s before its panel is hidden and the text
        // cleared.
        yield return new WaitForSeconds(1.0f);
        Fade(false, 1.25f);
        yield return new WaitForSeconds(1.25f);
        loadingBackImg.transform.gameObject.SetActive(false);

        yield return new WaitForSeconds(1.25f);
        subLoadingP.SetActive(false);
        loadingText.text = string.Empty;
        yield return null;
    }

    IEnumerator OnLoadingStart()
    {
        yield return null;
    }

    IEnumerator LoadingText()
    {
        yield return null;
        while (true)
        {
            loadingText.text = "Loading...";
            yield return new WaitForSeconds(.5f);
            loadingText.text = "Loading..";
            yield return new WaitForSeconds(.5f);
        }
    }
}
