/*
 * Moves its object in local space by each drag delta times 768 divided by the screen height; on a
 * 1536-pixel-high screen a 100-pixel drag moves it 50 units.
 */
using UnityEngine;

[AddComponentMenu("Norvalia/DragItem")]
public class DragItem : MonoBehaviour
{
    float MoveRatio = (768.0f / Screen.height);
    Vector3 _TempPos;
    protected Transform _Transform;
    protected virtual void Awake()
    {
        _Transform = transform;
        _TempPos = Vector3.zero;
    }

    protected virtual void OnDrag(Vector2 delta)
    {
        delta *= MoveRatio;
        _TempPos.x = _Transform.localPosition.x + delta.x;
        _TempPos.y = _Transform.localPosition.y + delta.y;
        _Transform.localPosition = _TempPos;
    }
}
