/*
 * A draggable train coach in the design scene that moves between six bag slots and the train slots
 * of DesignTrain. A press raises its sprites and starts a drag state. Each drag frame asks
 * DesignTrain to preview an insertion or removal. On release it tries MatchBindingPos and
 * MatchBagPos, in an order set by where the drag began; if neither accepts, it returns to where it
 * came from. m_InBagNum and m_InTrainNum hold slot indexes that Bag and DesignTrain read, and
 * DesignTrain rewrites m_InTrainNum during previews.
 */
using UnityEngine;

public class Coach : DragItem
{
    public int m_ID;
    public Coach.State m_State;

    public UISprite m_CoachSprite;

	public int m_InBagNum;
	public int m_InTrainNum;

	private DesignTrain _DesignTrain;
	private Bag _Bag;
    private int _TempInTrainNum;

	private UISprite[] _ChildSprites;

    /// <summary>
    /// Distance in world units within which the coach snaps to a slot, hinge or bag item.
    /// </summary>
    private float _MatchDistance = 0.25f;

    /// <summary>
    /// BagDrag and BingingDrag mark a drag that began in the bag or in the train, and release
    /// handling differs for each.
    /// </summary>
    public enum State
    {
        InBag,
        BagDrag,
        Binding,
        BingingDrag,
    }

	void Start()
	{
		App.Mgr.MgrScene.Event_InitAtlas += InitCoachSprite;
		InitCoachSprite();

        // Both references assume the active scene manager is MS_Design.
        _DesignTrain = (App.Mgr.MgrScene as MS_Design).m_DesignTrain;
        _Bag = (App.Mgr.MgrScene as MS_Design).m_Bag;

        _ChildSprites = GetComponentsInChildren<UISprite>();
    }

	void InitCoachSprite()
	{
		m_CoachSprite.MakePixelPerfect();

		// Halves the pixel-perfect size, so a 200×120 sprite becomes 100×60; the method reruns
		// whenever Event_InitAtlas fires.
		m_CoachSprite.width = System.Convert.ToInt32(m_CoachSprite.width * 0.5f);
		m_CoachSprite.height = System.Convert.ToInt32(m_CoachSprite.height * 0.5f);
	}

    void OnPress(bool isPress)
    {
        if (isPress)
        {
            App.Mgr.MgrAudio.Play(gameObject, "touch-train");

            // Adds 100 to every child sprite depth so the held coach draws above the others;
            // release subtracts the same amount, so presses and releases must pair.
            UpSpriteDepth();

            switch (m_State)
            {
                case State.InBag:
                    TweenScale.Begin(gameObject, 0.15f, new Vector3(1f, 1f));
                    m_State = State.BagDrag;
                    break;
                case State.Binding:
					// Saves the train slot so that a failed drop can put the coach back there.
					_TempInTrainNum = m_InTrainNum;
                    m_State = State.BingingDrag;
                    break;
            }
        }
        else
        {
            DownSpriteDepth();

            switch (m_State)
            {
                case State.BagDrag:
                    // A coach from the bag tries the train first. If no slot takes it, it flies
                    // back to its bag slot and any previewed insertion is undone.
                    if (!MatchBindingPos() && !MatchBagPos())
                    {
                        App.Mgr.MgrAudio.Play(gameObject, "train-back");

						_Bag.AddCoach(this, m_InBagNum, 0.15f);
                        _DesignTrain.TestRemoveCoach(this, m_InTrainNum);
                    }
                    break;
                case State.BingingDrag:
                    // A coach from the train tries the bag first. Otherwise it tweens back to its
                    // slot origin and is re-previewed at the saved index.
                    if (!MatchBagPos() && !MatchBindingPos())
                    {
                        App.Mgr.MgrAudio.Play(gameObject, "train-back");

						TweenPosition.Begin(gameObject, 0.15f, Vector3.zero);
                        m_InTrainNum = _TempInTrainNum;
                        _DesignTrain.TestAddCoach(this, m_InTrainNum);
                        m_State = State.Binding;
                    }
                    break;
            }
        }
    }

    protected override void OnDrag(Vector2 delta)
    {
        base.OnDrag(delta);

		bool hasMatch = false;
		
        switch (m_State)
        {
            case State.BagDrag:
                // Checks each of the three coach points, then its hinge. A hinge hit passes false,
                // so DesignTrain also shifts the whole train to open a gap.
                for (int i = 0; i < 3; i++)
                {
                    if (Vector3.Distance(_Transform.position, _DesignTrain.m_CoachPoses[i].m_Transform.position) < _MatchDistance
						&& _DesignTrain.m_CoachPoses[i].m_CanBinding)
                    {
                        _DesignTrain.TestAddCoach(this, i);
						
						hasMatch = true;
						break;
                    }
                    else if (Vector3.Distance(_Transform.position, _DesignTrain.m_HingePoses[i].m_Transform.position) < _MatchDistance
						&& _DesignTrain.m_CoachPoses[i].m_CanBinding)
                    {
                        _DesignTrain.TestAddCoach(this, i, false);

						hasMatch = true;
                        break;
                    }
                }
                break;
            case State.BingingDrag:
                // Only indexes below m_BindingCoachNum are checked, so a bound coach is reordered
                // only among the bound slots.
                for (int i = 0; i < _DesignTrain.m_BindingCoachNum; i++)
                {
					if (Vector3.Distance(_Transform.position, _DesignTrain.m_CoachPoses[i].m_Transform.position) < _MatchDistance
					    || Vector3.Distance(_Transform.position, _DesignTrain.m_HingePoses[i].m_Transform.position) < _MatchDistance)
                    {
                        _DesignTrain.TestAddCoach(this, i);
						
						hasMatch = true;
                        break;
                    }
                }
                break;
        }

        // Any drag frame without a match clears the preview so that the train closes up again.
        if (!hasMatch)
        {
            _DesignTrain.TestRemoveCoach(this);
        }
    }

    /// <summary>
    /// Commits the coach to the first slot whose coach point or hinge is in range and bindable. A
    /// bag coach is first removed from its bag slot. A train coach may not go past the last bound
    /// index: with two bound, a hit at i = 2 returns false at once.
    /// </summary>
    bool MatchBindingPos()
    {
        for (int i = 0; i < 3; i++)
        {
			if (Vector3.Distance(_Transform.position, _DesignTrain.m_CoachPoses[i].m_Transform.position) < _MatchDistance
			    || Vector3.Distance(_Transform.position, _DesignTrain.m_HingePoses[i].m_Transform.position) < _MatchDistance)
            {
                if (_DesignTrain.m_CoachPoses[i].m_CanBinding)
                {
                    if (m_State == State.BagDrag)
                    {
                        _Bag.RemoveCoach(this, m_InBagNum);
                    }
                    else if (m_State == State.BingingDrag
					         && i > _DesignTrain.m_BindingCoachNum - 1)
                    {
                        return false;
                    }


                    App.Mgr.MgrAudio.Play(gameObject, "confirm");

                    _DesignTrain.AddCoach(this, i);
                    return true;
                }
            }
        }
        return false;
    }


    /// <summary>
    /// Puts the coach into the first free bag item in range among the six, after releasing its
    /// current train or bag slot. Returns false when no item is both close and empty.
    /// </summary>
    bool MatchBagPos()
    {
        for (int i = 0; i < 6; i++)
        {
            if (Vector3.Distance(_Transform.position, _Bag.m_Items[i].m_Transform.position) < _MatchDistance 
			    && !_Bag.m_Items[i].m_HasCoach)
            {
                if (m_State == State.BingingDrag)
                {
                    _DesignTrain.RemoveCoach(this, m_InTrainNum);
                }
                else if (m_State == State.BagDrag)
                {
                    _Bag.RemoveCoach(this, m_InBagNum);
                }

				_Bag.AddCoach(this, i, 0.15f);
                return true;
            }
        }
        return false;
    }

	void UpSpriteDepth()
	{
		for (int i = 0; i < _ChildSprites.Length; i++)
		{
			_ChildSprites[i].depth += 100;
		}
	}
	void DownSpriteDepth()
	{
		for (int i = 0; i < _ChildSprites.Length; i++)
		{
			_ChildSprites[i].depth = _ChildSprites[i].depth - 100;
		}
	}

}
