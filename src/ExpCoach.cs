/*
 * Puts a coach prefab under the rock object at the coach anchor's local position, gives it a 2D
 * box collider and halves its pixel-perfect size.
 */
using UnityEngine;
using System;

public class ExpCoach : MonoBehaviour {

    public GameObject m_CoachMain;
    public GameObject m_CoachRock;
    public Transform m_FrontPos;
    public Transform m_BackPos;
    public Transform m_CoachPos;


    public void Init(GameObject coach)
    {
        GameObject obj= NGUITools.AddChild(m_CoachRock, coach);
        obj.transform.localPosition = m_CoachPos.localPosition;
        UISprite sprite = obj.GetComponent<UISprite>();
        // The collider is added before autoResizeBoxCollider is set, so the sprite has a collider
        // to size when it is resized below.
        obj.AddComponent<BoxCollider2D>();
        sprite.autoResizeBoxCollider = true;
        sprite.MakePixelPerfect();
        // Example: a 200x120 native sprite ends at 100x60; Convert.ToInt32 rounds odd halves to
        // even, so 45 * 0.5 = 22.5 gives 22.
        sprite.width = Convert.ToInt32(sprite.width * 0.5f);
        sprite.height = Convert.ToInt32(sprite.height * 0.5f);
    }
}
