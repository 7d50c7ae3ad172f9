/*
 * Base for screen components: SetViewActive toggles the assigned canvas object, then calls the
 * matching enable or disable hook that subclasses override.
 */
using UnityEngine;

public abstract class BaseScene : MonoBehaviour
{
    public GameObject m_canvas;
    public virtual void Init()
    {
    }

    protected virtual void OnViewDisable()
    {
    }


    protected virtual void OnViewEnable()
    {
    }

    public void SetViewActive(bool active)
    {
        m_canvas.SetActive(active);
        if (active)
            OnViewEnable();
        else
        {
            OnViewDisable();
        }
    }
}
