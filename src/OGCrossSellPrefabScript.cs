/*
 * Drives a full-screen cross-promotion overlay. Awake hides it and warns when the scene has no
 * EventSystem, and Start sizes the canvas and ad image for portrait or landscape. Showing scales
 * the image in with a bounce after a short pause. The open button reports once to
 * TechMgr.CrossSell and closes after half a second, while the close button reports and closes at
 * once. isOpenClicked blocks repeated open taps until the close animation ends or the ad is shown
 * again.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class OGCrossSellPrefabScript : MonoBehaviour
{
    // public
    public Canvas canvas;
    public GameObject view;
    public GameObject darkenPanel;
    public GameObject adImage;
    public Button closeBtn;
    public Button openBtn;


    // private
    private bool isOpenClicked = false;


    // life circle
    void Awake()
    {
        // The overlay starts hidden; only AnimateOpenAdImage turns it back on.
        view.SetActive(false);

        // Touch input on the buttons depends on an EventSystem, but a missing one only logs an
        // error and setup continues.
        var eventSystem = FindObjectsOfType(typeof(UnityEngine.EventSystems.EventSystem));
        if (eventSystem == null || eventSystem.Length == 0)
        {
            Debug.LogError("You need to have an EventSystem (GameObject) added in your scene for touches in CrossSellFullPageAdPrefab to work.Please add a EventSystem from [ Menu > GameObject > UI > Event System ] before proceeding.");

        }
    }

    void Start()
    {
        var canvasScaler = canvas.GetComponent<CanvasScaler>();
        var adImageRectTransform = this.adImage.GetComponent<RectTransform>();
        if (OGKey.IsPortrait)
        {
            // In portrait the reference area is 640x1136 and match 1 scales by height; landscape
            // swaps to 1136x640 and scales by width (0). The ad image fills the whole reference
            // area.
            canvasScaler.referenceResolution = new Vector2(640f, 1136f);
            canvasScaler.matchWidthOrHeight = 1;

            adImageRectTransform.sizeDelta = new Vector2(640f, 1136f);


        }
        else
        {
            canvasScaler.referenceResolution = new Vector2(1136f, 640f);
            canvasScaler.matchWidthOrHeight = 0;

            adImageRectTransform.sizeDelta = new Vector2(1136f, 640f);

        }
    }




    // public methods
    public void SetAdImageSprite(Sprite sprite){
        adImage.GetComponent<Image>().sprite = sprite;
    }

    public void ShowAd(){
        // The flag is reset so the open button works again on each new showing.
        isOpenClicked = false;
        StartCoroutine(AnimateOpenAdImage());
    }

    // The counts and the earlier click are not shown; the view shows only the ad image.
    public void DisplayCrossSellAd(Sprite sprite, int clickCount, int impressionCount, int currentRotationLimit, bool isClickedYes){
        SetAdImageSprite(sprite);
        ShowAd();
    }

    private const float adImagefinalScale = 0.8f;
    private IEnumerator AnimateOpenAdImage(){
        // The image starts at zero scale so it is invisible when the view turns on. It then waits
        // 0.3 s and grows to 0.8 over 0.5 s.
        adImage.transform.localScale = new Vector3(0f,0f,1);

        view.SetActive(true);
        darkenPanel.SetActive(true);

        yield return new WaitForSeconds(0.3f);

        float timing = 0.5f;
        // The tween runs on its own, and the coroutine ends right after starting it.
        LeanTween.scale(adImage, new Vector3(adImagefinalScale,adImagefinalScale,1), timing).setEase(LeanTweenType.easeOutBounce);
    }

    public void OpenButtonClicked(){
        // The flag stays true until AnimateCloseAdImage finishes, so taps during the 0.5 s wait
        // and the 0.2 s shrink are ignored.
        if (!isOpenClicked){
            isOpenClicked = true;
            TechMgr.CrossSell.TickButtonClicked();
            StartCoroutine( WaitAndCloseCanvas(0.5f) );
        }
    }

    private IEnumerator WaitAndCloseCanvas(float seconds){
        yield return new WaitForSeconds(seconds);
        StartCoroutine(AnimateCloseAdImage());
    }


    public void CloseButtonClicked(){
        // There is no guard here, so each tap reports again and restarts the close animation.
        TechMgr.CrossSell.CrossButtonClicked();
        StartCoroutine(AnimateCloseAdImage());
    }

    private IEnumerator AnimateCloseAdImage(){
        // The darkening disappears at once, while the image shrinks over 0.2 s.
        darkenPanel.SetActive(false);
        float timing = 0.2f;
        LeanTween.scale(adImage, new Vector3(0f,0f,1), timing).setEase(LeanTweenType.easeInSine);
        // The wait matches the tween time, so the view is not disabled mid-animation.
        yield return new WaitForSeconds( timing );
        isOpenClicked = false;
        view.SetActive(false);

    }
}
