/*
 * Drives a splash animation: one second after start it sets the animator's "animation" integer to
 * 1, and its public methods play or stop sounds, preload a scene and remove the splash. LoadScene
 * must run before ActivateScene. ActivateScene freezes the animator, lets the held scene activate
 * and restores its speed once loading is done. The splash object survives scene changes until
 * SetDisable destroys it.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.SceneManagement;

public class OGSplashAnimationEvents : MonoBehaviour
{
    public GameObject      OGSplash;
    public AudioClip       SFX_click;
    public AudioClip       SFX_explosion;
    public AudioSource     audioSource;
    public Animator        animator;

    private AsyncOperation async;

    /// <summary>
    /// Cached so that each yield reuses one instance instead of allocating a new one.
    /// </summary>
    private WaitForEndOfFrame  waitForEndOfFrame  = new WaitForEndOfFrame();
    private WaitForSeconds     waitForOneSecond   = new WaitForSeconds(1f); 
  
     void Start ()
    {
        Init();
    }


    // Init data
    public void     Init()
    {
        Application.targetFrameRate = 60;
        // Keeps the splash alive through the scene load it starts.
        DontDestroyOnLoad(OGSplash);

        StartCoroutine(WaitOneSecond());
    }

    // Play Click SFX
    public void     PlayClickSFX()
    {
        audioSource.clip = SFX_click;
        audioSource.Play();
    }

    // Stop Click SFX
    public void     StopClickSFX()
    {
        audioSource.Stop();
    }
    
    // Play Explosion SFX
    public void PlayExplosionSFX()
    {
        audioSource.clip = SFX_explosion;
        audioSource.Play();
    }

    // Stop Explosion SFX
    public void StopExplosionSFX()
    {
        audioSource.Stop();
    }

    // Load Scene
    public void LoadScene(int level)
    {
        StartCoroutine(LoadSceneAsync(level));
    }

    // Destroy 
    public void     SetDisable()
    {
        OGSplash.SetActive(false);
        Destroy(OGSplash);
    }

    // activated scene
    public void     ActivateScene()
    {
        // Held at speed 0 until WaitingLoading sees the load finish.
        animator.speed = 0f;

        async.allowSceneActivation = true;

        StartCoroutine("WaitingLoading");
    }

    // waiting loading
    IEnumerator     WaitingLoading()
    {
        while (true)
        {
            if(async.isDone == true)
            {
                animator.speed = 1;
                break;
            }

            yield return waitForEndOfFrame;
        }
    }

    // wait one second
    IEnumerator WaitOneSecond()
    {
        yield return waitForOneSecond;

        animator.SetInteger("animation", 1);
    }

    // load Scene on Async
    IEnumerator LoadSceneAsync(int level)
    {
        async = SceneManager.LoadSceneAsync(level);
        // Keeps the loaded scene from activating until ActivateScene allows it, and the operation
        // does not report done before then.
        async.allowSceneActivation = false;

        yield return async;
    }
    
}
