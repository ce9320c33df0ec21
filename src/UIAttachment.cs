/// <summary>
/// Функции для прикрепления элемента интерфейса к точки сцены и вычисления его координат, если точка невидна, то координаты центра экрана
/// </summary>

using System;
using UnityEngine;
using UnityEngine.UI;

[Serializable]
public class UIAttachment : MonoBehaviour {

    [SerializeField]
    private Vector3 pivotPoint = new Vector3();

    /// <summary>
    /// Ось
    /// </summary>
    public Vector3 pivot {
        get {
            // The stored offset is relative to the object, so the pivot follows it when it moves.
            return pivotPoint + transform.position;
        }
    }

    /// <summary>
    /// Позиция иконки на экране
    /// </summary>
    /// <returns></returns>
    public virtual Vector2 GetUIPosition() {
        var panel = Singleton<GameInterface>.instance.GetComponent<RectTransform>();

        Vector3 viewportPosition = Singleton<CameraSingleton>.instance.WorldToViewportPoint(pivot);

        var sizeDelta = panel.sizeDelta;

        // Viewport coordinates from 0 to 1 are scaled to panel units; a point behind the camera is
        // not clamped here.
        return new Vector2(sizeDelta.x * viewportPosition.x, panel.sizeDelta.y * viewportPosition.y);
    }

    public void ResetIconPosition() {
        var bounds = new Bounds(transform.position, Vector3.zero);
        foreach (var renderer in GetComponentsInChildren<MeshRenderer>()) {
            bounds.Encapsulate(renderer.bounds);
        }

        // The pivot sits at the top centre of the mesh bounds, kept as an offset from the object.
        pivotPoint = bounds.center
            + Vector3.Scale(Vector3.up, bounds.extents)
            - transform.position;
    }

    public void Reset() {
        ResetIconPosition();
    }

    public virtual void OnDrawGizmosSelected() {
        Gizmos.DrawIcon(pivot, "YellowRhomb.png", false);
    }

}
