using UnityEngine;

[AddComponentMenu("Norvalia/Collider2DListener")]
public class Collider2DListener : MonoBehaviour
{
    /// <summary>
    /// Called when this object receives OnCollisionEnter2D.
    /// </summary>

    public Collider2DDelegate ColliderEnter2DListener;

    /// <summary>
    /// Called when this object receives OnCollisionStay2D.
    /// </summary>

    public Collider2DDelegate ColliderStay2DListener;

    /// <summary>
    /// Called when this object receives OnCollisionExit2D.
    /// </summary>

    public Collider2DDelegate ColliderExit2DListener;

    /// <summary>
    /// Called when this object receives OnTriggerEnter2D.
    /// </summary>

    public Trigger2DDelegate TriggerEnter2DListener;

    /// <summary>
    /// Called when this object receives OnTriggerStay2D.
    /// </summary>

    public Trigger2DDelegate TriggerStay2DListener;

    /// <summary>
    /// Called when this object receives OnTriggerExit2D.
    /// </summary>

    public Trigger2DDelegate TriggerExit2DListener;

    public delegate void Collider2DDelegate(GameObject go, Collision2D other);

    public delegate void Trigger2DDelegate(GameObject go, Collider2D other);

    /// <summary>
    /// Sent when an incoming collider makes contact with this object's collider (2D physics only).
    /// </summary>
    void OnCollisionEnter2D(Collision2D other) { if (ColliderEnter2DListener != null) ColliderEnter2DListener(gameObject, other); }

    /// <summary>
    /// Sent each frame where a collider on another object is touching this object's collider (2D physics only).
    /// </summary>

    void OnCollisionStay2D(Collision2D other) { if (ColliderStay2DListener != null) ColliderStay2DListener(gameObject, other); }


    /// <summary>
    /// Sent when a collider on another object stops touching this object's collider (2D physics only).
    /// </summary>
    void OnCollisionExit2D(Collision2D other) { if (ColliderExit2DListener != null) ColliderExit2DListener(gameObject, other); }

    /// <summary>
    /// Sent when another object enters a trigger collider attached to this object (2D physics only).
    /// </summary>
    void OnTriggerEnter2D(Collider2D other) { if (TriggerEnter2DListener != null) TriggerEnter2DListener(gameObject, other); }

    /// <summary>
    /// Sent each frame where another object is within a trigger collider attached to this object (2D physics only).
    /// </summary>
    void OnTriggerStay2D(Collider2D other) { if (TriggerStay2DListener != null) TriggerStay2DListener(gameObject, other); }

    /// <summary>
    /// Sent when another object leaves a trigger collider attached to this object (2D physics only).
    /// </summary>
    void OnTriggerExit2D(Collider2D other) { if (TriggerExit2DListener != null) TriggerExit2DListener(gameObject, other); }

    /// <summary>
    /// Get or add a collider event listener.
    /// </summary>
    static public Collider2DListener Get(GameObject go)
    {
        Collider2DListener listener = go.GetComponent<Collider2DListener>();
        if (listener == null) listener = go.AddComponent<Collider2DListener>();
        return listener;
    }
}
