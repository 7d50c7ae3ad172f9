/*
 * Shows or hides a trail image by toggling its enabled flag; subclasses add timing fields.
 */
using UnityEngine;
using UnityEngine.UI;

public class BallTrail : MonoBehaviour {

    public Image TrailImage;

    public Sprite[] SpriteSequence;

    public void TurnOnTrailImage() {
        TrailImage.enabled = true;
    }

    public void TurnOffTrailImage() {
        TrailImage.enabled = false;
    }
}
