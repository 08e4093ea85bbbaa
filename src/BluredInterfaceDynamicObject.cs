/*
 * Hands the current camera's viewport rect to this renderer's material as _ViewPort just before
 * the object renders.
 */
using UnityEngine;

public class BluredInterfaceDynamicObject : MonoBehaviour
{        
    protected virtual void OnWillRenderObject()
    {
        if (null == renderer.material)
            return;

        Rect viewPort = Camera.current.rect;
        Vector4 vp = new Vector4(viewPort.x, viewPort.y, viewPort.width, viewPort.height);
        renderer.material.SetVector("_ViewPort", vp);
    }
}
