/*
 * Snowball that slides 50 units left per animation frame from its start position; when the train
 * hits it, it plays once with a sound, stops colliding and is destroyed 2 s later.
 */
using UnityEngine;

public class SnowBall : SpriteAnimation 
{
    private Transform _Transform;
    private Vector3 _StartPos;

    protected override void Start()
    {
        base.Start();
        _Transform = transform;
        _StartPos = _Transform.localPosition;     
    }

    void OnTriggerEnter2D(Collider2D other)
    {
        if (other.tag == "ExpTrain")
        {
            this.Play(true);
            App.Mgr.MgrAudio.Play(gameObject, "snowball_hit", false);
            // Disabling the collider stops further train contacts from replaying the hit during
            // those 2 s.
            this.collider2D.enabled = false;
            Destroy(gameObject, 2);
        }
    }

    protected override void Update()
    {
        // Offset is from the animation's frame index, e.g. frame 3 puts it 150 units left of the
        // start.
        _Transform.localPosition = new Vector3(-50*_Index+_StartPos.x, _Transform.localPosition.y);
        base.Update();
    }
}
