/*
 * Fills a sideways-draggable tray of coach slots and tracks which slots hold a coach. Start gets
 * the design train from the scene manager and calls Init, which clones the train's first six coach
 * prefabs into six slots and computes the drag limit. OnDrag keeps only horizontal movement and
 * clamps the local x to ±_MaxOffset. AddCoach and RemoveCoach keep each slot's m_HasCoach flag in
 * step with where coaches sit. EndSelect turns off picking of the coaches under the tray.
 */
using UnityEngine;
using System;

/// <summary>
/// Sideways-dragged tray; m_Items and m_DesignTrain.m_Coachs both need at least six entries.
/// </summary>
public class Bag : DragItem
{
    [Serializable]
    public class Item
    {
        public Transform m_Transform;
        public bool m_HasCoach;
    }
    /// <summary>
    /// 车厢背包存储点位置
    /// </summary>
    public Item[] m_Items;

    private DesignTrain m_DesignTrain;

    private float _MaxOffset;

    // Use this for initialization
    void Start()
    {
        // The current scene manager must be an MS_Design; otherwise the as-cast gives null and
        // this line throws before Init runs.
        m_DesignTrain = (App.Mgr.MgrScene as MS_Design).m_DesignTrain;

        Init();
    }

    /// <summary>
    /// 初始化背包
    /// </summary>
    public void Init()
    {
        //将背包设为有车厢
        for (int i = 0; i < 6; i++)
        {
            // Each clone's m_ID and m_InBagNum are both set to its slot index, so coach i starts
            // in slot i.
            GameObject go = Instantiate(m_DesignTrain.m_Coachs[i]) as GameObject;
            Coach coa = go.GetComponent<Coach>();
            coa.m_ID = i;
            coa.transform.parent = m_Items[i].m_Transform;
            coa.m_State = Coach.State.InBag;
            coa.transform.localPosition = Vector3.zero;
            // Same 0.7 scale that AddCoach tweens to, so coaches look the same whichever way they
            // entered the tray.
            coa.transform.localScale = new Vector3(0.7f, 0.7f);
            coa.m_InBagNum = i;

            m_Items[i].m_HasCoach = true;
        }

        //计算能滚的最大距离
        _MaxOffset = (collider2D as BoxCollider2D).size.x * 0.5f - Screen.width * (768f / Screen.height) * 0.5f - 5;
    }


    protected override void OnDrag(Vector2 delta)
    {
        // Vertical motion is removed before the base drag, so the tray only slides sideways.
        delta.y = 0;
        base.OnDrag(delta);

        #region 拖动范围约束
        // Clamped after the base move, so an overshooting drag is pulled back to the limit within
        // the same call.
        if (_Transform.localPosition.x > _MaxOffset)
        {
            _Transform.localPosition = new Vector3(_MaxOffset, _Transform.localPosition.y);
        }
        else if (_Transform.localPosition.x < -_MaxOffset)
        {
            _Transform.localPosition = new Vector3(-_MaxOffset, _Transform.localPosition.y);
        }
        #endregion
    }

    /// <summary>
    /// 添加车厢到背包中
    /// </summary>
    /// <param name="co">被添加的车厢</param>
    /// <param name="num">添加到的编号</param>
    /// <param name="duration">添加的时间</param>
    public void AddCoach(Coach co, int num, float duration = 0.15f)
    {
        // A Binding coach aimed at an occupied slot goes to the first free slot of the six
        // instead. If none is free, num stays as given.
        if (co.m_State == Coach.State.Binding && m_Items[num].m_HasCoach)
        {
            for (int i = 0; i < 6; i++)
            {
                if (!m_Items[i].m_HasCoach)
                {
                    num = i;
                    break;
                }
            }
        }
        // The coach is reparented first, so the tweens bring it to the slot's origin at tray scale
        // over duration.
        co.transform.parent = m_Items[num].m_Transform;
        TweenScale.Begin(co.gameObject, duration, new Vector3(0.7f, 0.7f));
        TweenPosition.Begin(co.gameObject, duration, Vector3.zero);

        co.m_State = Coach.State.InBag;
        co.m_InBagNum = num;
        m_Items[num].m_HasCoach = true;
    }

    /// <summary>
    /// 从背包中剔除掉车厢
    /// </summary>
    /// <param name="co">被剔除对象</param>
    /// <param name="num">被剔除位置编号</param>
    public void RemoveCoach(Coach co, int num)
    {
        // Only the occupancy flag is cleared, which makes the slot available to AddCoach's
        // free-slot search.
        m_Items[num].m_HasCoach = false;
    }

    /// <summary>
    /// 结束操作
    /// </summary>
    public void EndSelect()
    {
        // Collects the coaches now parented under the tray's slots; turning off their colliders
        // stops them from being picked again.
        Coach[] cos = GetComponentsInChildren<Coach>();
        foreach (Coach co in cos)
        {
            co.collider2D.enabled = false;
        }
    }
}
