/*
 * Extends the UI scroll view so that ending a drag stops leftover inertia after a short delay and
 * then notifies the bridge. Starting a drag records in the game database that the user scrolled.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class RivalModeBridgeScrollRect : ScrollRect
{
    public RivalModeBridge Bridge;
    public GameObject Obj;

    public override void OnEndDrag(PointerEventData eventData)
    {
        base.OnEndDrag(eventData);
        // The content's Image stays hidden until EndDragAnim turns it back on 0.1 seconds later,
        // and the content must carry an Image component.
        content.GetComponent<Image>().enabled = false;
        StartCoroutine("EndDragAnim");
    }

    public IEnumerator EndDragAnim()
    {
        yield return new WaitForSeconds(0.1f);
        StopMovement();
        Bridge.OnEndDrag();
        content.GetComponent<Image>().enabled = true;
    }

    public override void OnBeginDrag(PointerEventData eventData)
    {
        base.OnBeginDrag(eventData);
        TechMgr.Datastore.GameDb.IsBridgeScrolledByUser = true;
    }
}
