/*
 * Shows, hides and destroys screens by type: a screen T is looked up among active objects or
 * instantiated from the Resources prefab named after T under this object, and its canvases are
 * given the main camera. GoToScene shows T, polls until it is found, then destroys every other
 * screen; the popup calls show or hide T and leave other screens in place.
 */
using System.Collections;
using UnityEngine;

public class Scenes : MonoBehaviour
{
    public void Init()
    {
    }

    public void GoToScene<T>() where T : BaseScene
    {
        // Returns at once; the switch completes over later frames.
        StartCoroutine(DisableAndGoToScene<T>());
    }

    IEnumerator DisableAndGoToScene<T>() where T : BaseScene
    {
        var isTargetSceneShown = false;
        yield return new WaitForEndOfFrame();
        ShowScene<T>();
        // Polls once per frame until an active T exists.
        while (!isTargetSceneShown)
        {
            if (FindObjectOfType<T>() != null)
            {
                isTargetSceneShown = true;
            }

            yield return new WaitForEndOfFrame();
        }

        yield return new WaitForEndOfFrame();
        // Old screens are destroyed only after T is found and one more frame passes, so both exist
        // together briefly.
        DisableAllScenesExceptScene<T>();
    }

    public void PopupAndShowScene<T>() where T : BaseScene
    {
        StartCoroutine(WaitAndPopupScene<T>());
    }

    public void PopupAndHideScene<T>() where T : BaseScene
    {
        StartCoroutine(WaitPopupAndHideScene<T>());
    }

    IEnumerator WaitAndPopupScene<T>() where T : BaseScene
    {
        yield return new WaitForEndOfFrame();
        ShowScene<T>();
    }

    public void CloseScene<T>() where T : BaseScene
    {
        var baseScene = (BaseScene)FindObjectOfType<T>();
        if (baseScene != null)
        {
            // Hidden before destruction so OnViewDisable runs; nothing happens if no active T is
            // found.
            baseScene.SetViewActive(false);
            Destroy(baseScene.gameObject);
        }
    }

    void DisableAllScenes()
    {
        foreach (var baseScene in FindObjectsOfType<BaseScene>())
        {
            Destroy(baseScene.gameObject);
        }
    }

    void DisableAllScenesExceptScene<T>() where T : BaseScene
    {
        foreach (var baseScene in FindObjectsOfType<BaseScene>())
        {
            // Compares simple type names, so a subclass of T is still destroyed.
            if (baseScene.GetType().Name == typeof(T).Name)
                continue;

            Destroy(baseScene.gameObject);
        }
    }

    void ShowScene<T>() where T : BaseScene
    {
        var scene = (BaseScene)FindObjectOfType<T>();
        if (scene == null)
        {
            // For a class named Menu this loads Prefabs/Scenes/Menu; false keeps the prefab's
            // local transform under this parent.
            GameObject go = Instantiate(Resources.Load("Prefabs/Scenes/" + typeof(T).Name), transform, false) as GameObject;
            go.name = typeof(T).Name;
            go.GetComponentInChildren<BaseScene>().SetViewActive(true);
            if (go.GetComponentInChildren<Canvas>() == null)
            {
                go.GetComponentInChildren<BaseScene>().m_canvas.GetComponent<Canvas>().worldCamera = Camera.main;
            }
            else
            {
                var array = go.GetComponentsInChildren<Canvas>();
                foreach (var t in array)
                {
                    t.worldCamera = Camera.main;
                }
            }
        }
        else
        {
            scene.SetViewActive(true);
        }
    }

    IEnumerator WaitPopupAndHideScene<T>() where T : BaseScene
    {
        yield return new WaitForEndOfFrame();

        var scene = (BaseScene)FindObjectOfType<T>();
        if (scene == null)
        {
            GameObject go = Instantiate(Resources.Load("Prefabs/Scenes/" + typeof(T).Name), transform, false) as GameObject;
            go.name = typeof(T).Name;
            // Only the canvas is deactivated, without SetViewActive, so OnViewDisable does not run
            // for a new instance.
            go.GetComponentInChildren<BaseScene>().m_canvas.SetActive(false);
            if (go.GetComponentInChildren<Canvas>() == null)
            {
                go.GetComponentInChildren<BaseScene>().m_canvas.GetComponent<Canvas>().worldCamera = Camera.main;
            }
            else
            {
                var array = go.GetComponentsInChildren<Canvas>();
                foreach (var t in array)
                {
                    t.worldCamera = Camera.main;
                }
            }
        }
        else
        {
            // An already open screen is hidden.
            scene.SetViewActive(false);
        }
    }

    public void RestartScenes()
    {
        DisableAllScenes();

        // Destroy is deferred to the end of the frame, so the old screens still exist while Init
        // runs.
        Singleton<GameMgr>.Instance.Init();
    }
}
