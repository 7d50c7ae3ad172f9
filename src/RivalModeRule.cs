/*
 * Exposes the rule panel's UI references and relays OK button clicks to an assigned handler.
 */
using UnityEngine;
using UnityEngine.UI;

public class RivalModeRule : MonoBehaviour {
    public GameObject RuleGroup;
    public GameObject playerScorePad;
    public Text RuleText;
    public Text PlayerScoreText;
    public Image OKBtnImage;
    public OKBtnClickEvent OKBtnClickDelegate;
    public delegate void OKBtnClickEvent();

    public void OnOKBtnClick() {
        // A handler must be assigned first; invoking a null delegate throws here.
        OKBtnClickDelegate();
    }
}
