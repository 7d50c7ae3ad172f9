/*
 * Base Unity component for a mode list entry, holding UI references and empty virtual hooks that
 * subclasses override for loading, animation and reset.
 */
using LitJson;
using UnityEngine;
using UnityEngine.UI;

public class ModeListComponentBase : MonoBehaviour {
    #region Editor변수

    public Text TitleText;
    public Text ClassText;
    public Text ScoreText;
    public Image BadgeBgImage;

    #endregion

    #region Inspector변수

    public string ModeName;
    public GameObject BadgeGroup;
    public Text UnitText;

    #endregion

    /// <summary>
    /// Each hook does nothing here, so callers can invoke it on any entry.
    /// </summary>
    public virtual void LoadData() { }
    public virtual void PlayAnimation() { }
    public virtual void CloseAndReset() { }
}
