/*
 * Keeps a canvas effect object's active state in step with this component's enabled state, and can
 * destroy that object on request.
 */
using UnityEngine;

public class CanvasVFXHolder : MonoBehaviour
{
    #region Inspector Variabels
    [SerializeField]
    public GameObject canvasVFX;
    #endregion

    public void SetVFXEnabled(bool state)
    {
        // Passing true does nothing, so a destroyed effect is never recreated here.
        if (!state)
        {
            Destroy(canvasVFX);
            canvasVFX = null;
        }
    }

    void OnEnable()
    {
        GameObjectUtils.SetActiveIfExists(canvasVFX, true);
    }

    void OnDisable()
    {
        GameObjectUtils.SetActiveIfExists(canvasVFX, false);
    }

}
