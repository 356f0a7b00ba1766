/*
 * Assembles the train from three bindable coach slots plus a fourth overflow slot, with hinge
 * points between them. The Test methods insert or remove a coach as a live preview, shifting
 * neighbours along m_CoachPoses and counting them in _TestCoachNum. AddCoach and RemoveCoach
 * commit changes to m_BindingCoachNum. Its setter switches range markers, bindable slots and
 * hinges, and shows the Complete panel at three. AdjustTrainPos recentres the head, slots and
 * hinges by half a slot spacing per coach.
 */
using UnityEngine;

public class DesignTrain : MonoBehaviour
{
	public GameObject[] m_Coachs;

	public GameObject m_HeadPos;

	public CoachPos[] m_CoachPoses;

	[System.Serializable]
	public class CoachPos
	{
		public Transform m_Transform;
		public Coach m_Coach;
		public bool m_CanBinding;

		[HideInInspector]
		public Vector3 m_StartPos;
	}

	public HingePos[] m_HingePoses;

	[System.Serializable]
	public class HingePos
	{
		public Transform m_Transform;
		public UISprite m_Higne;

		[HideInInspector]
		public Vector3 m_StartPos;
	}

	public GameObject[] m_Ranges;

	private Bag _Bag;
    private Complete _Complete;

    /// <summary>
    /// Number of coaches in the current preview, committed ones included; it is reset to
    /// m_BindingCoachNum after each commit.
    /// </summary>
    private int _TestCoachNum;

	/// <summary>
	/// Horizontal spacing between slot 0 and slot 1, truncated to an integer; for slots at x = -100
	/// and 50 it is 150.
	/// </summary>
	private int _CoachPosDistance;
	public int m_BindingCoachNum
	{
		get { return _BindingCoachNum; }
		set
		{
			// Values outside 0..3 are ignored and keep the old count. A count n below 3 makes
			// slots 0..n bindable, so the next free slot accepts drops.
			if (value >= 0 && value <= 3)
			{
				switch (value)
				{
					case 0:
						m_Ranges[0].SetActive(true);
						m_Ranges[1].SetActive(false);
						m_Ranges[2].SetActive(false);

						m_CoachPoses[0].m_CanBinding = true;
						m_CoachPoses[1].m_CanBinding = false;
						m_CoachPoses[2].m_CanBinding = false;
						
						m_HingePoses[0].m_Higne.enabled = true;
						m_HingePoses[1].m_Higne.enabled = false;
						m_HingePoses[2].m_Higne.enabled = false;
						break;
					case 1:
						m_Ranges[0].SetActive(false);
						m_Ranges[1].SetActive(true);
						m_Ranges[2].SetActive(false);
						
						m_CoachPoses[0].m_CanBinding = true;
						m_CoachPoses[1].m_CanBinding = true;
						m_CoachPoses[2].m_CanBinding = false;
						
						m_HingePoses[0].m_Higne.enabled = true;
						m_HingePoses[1].m_Higne.enabled = true;
						m_HingePoses[2].m_Higne.enabled = false;
						break;
					case 2:
						m_Ranges[0].SetActive(false);
						m_Ranges[1].SetActive(false);
						m_Ranges[2].SetActive(true);
						
						m_CoachPoses[0].m_CanBinding = true;
						m_CoachPoses[1].m_CanBinding = true;
						m_CoachPoses[2].m_CanBinding = true;
						
						m_HingePoses[0].m_Higne.enabled = true;
						m_HingePoses[1].m_Higne.enabled = true;
						m_HingePoses[2].m_Higne.enabled = true;
						
						_Complete.Disappear();
						break;
					case 3:
						m_Ranges[0].SetActive(false);
						m_Ranges[1].SetActive(false);
						m_Ranges[2].SetActive(false);

						// At three the slot and hinge flags keep their previous values, and
						// Complete appears; case 2 hides it again.
						_Complete.Appear();
						break;
				}
				_BindingCoachNum = value;
			}
		}
	}
	private int _BindingCoachNum;


    private Vector3 _HeadStartPos;
	
    void Start()
    {
        Init();
    }

    void Init()
    {
        _Bag = (App.Mgr.MgrScene as MS_Design).m_Bag;
        _Complete = (App.Mgr.MgrScene as MS_Design).m_Complete;

        m_BindingCoachNum = _TestCoachNum = 0;
		_CoachPosDistance = System.Convert.ToInt32(m_CoachPoses[1].m_Transform.localPosition.x - m_CoachPoses[0].m_Transform.localPosition.x);
		
        _HeadStartPos = m_HeadPos.transform.localPosition;

        // m_CoachPoses needs four entries, the fourth holding a coach pushed off the end, and
        // m_HingePoses needs three.
        for (int i = 0; i < 4; i++)
        {
            m_CoachPoses[i].m_StartPos = m_CoachPoses[i].m_Transform.localPosition;
        }
        for (int i = 0; i < 3; i++)
        {
            m_HingePoses[i].m_StartPos = m_HingePoses[i].m_Transform.localPosition;
        }
    }



    /// <summary>
    /// Previews co at pos. It first removes co from wherever it sits; if pos is taken, coaches from
    /// pos onward move one slot right, from the end backwards so none is overwritten. With A and B
    /// at 0 and 1, inserting C at 0 moves B to 2 and A to 1 and raises both indexes, then C takes
    /// 0.
    /// </summary>
    public void TestAddCoach(Coach co, int pos, bool isCoachPos = true)
    {
		if (m_CoachPoses[pos].m_Coach == co)
		{
			return;
		}
		
        TestRemoveCoach(co);
		
		if (m_CoachPoses[pos].m_Coach)
		{
			for (int i = 3; i >= 0; i--)
			{
				if (i > pos && m_CoachPoses[i - 1].m_Coach)
				{
					m_CoachPoses[i].m_Coach = m_CoachPoses[i - 1].m_Coach;
					m_CoachPoses[i].m_Coach.transform.parent = m_CoachPoses[i].m_Transform;
					m_CoachPoses[i].m_Coach.m_InTrainNum++;
				}
			}
		}
		m_CoachPoses[pos].m_Coach = co;
		co.m_InTrainNum = pos;
		
		_TestCoachNum++;
		
		// A hinge drop also recentres the train for the new count. AdjustCoachPos skips pos, so
		// the new coach stays under the pointer.
		if (!isCoachPos)
		{
			AdjustTrainPos(_TestCoachNum);
		}
		AdjustCoachPos(pos);
    }

    /// <summary>
    /// Acts only when co sits at pos. If co is the last previewed coach, its slot is simply
    /// cleared. The train is recentred only for coaches dragged from the bag.
    /// </summary>
    public void TestRemoveCoach(Coach co, int pos)
    {
		if (m_CoachPoses[pos].m_Coach != co)
		{
			return;
		}
		
		if (co.m_InTrainNum == _TestCoachNum - 1)
		{
			m_CoachPoses[co.m_InTrainNum].m_Coach = null;
			
			_TestCoachNum--;
			if (co.m_State == Coach.State.BagDrag)
			{
				AdjustTrainPos(_TestCoachNum);
			}
			return;
		}
		
		

		// Later coaches move one slot left: with A, B and C at 0, 1 and 2, removing A puts B at 0
		// and C at 1, and each index drops by one.
		for (int i = 0; i < 3; i++)
		{
			if (i >= co.m_InTrainNum && m_CoachPoses[i + 1].m_Coach)
			{
				m_CoachPoses[i].m_Coach = m_CoachPoses[i + 1].m_Coach;
				m_CoachPoses[i].m_Coach.transform.parent = m_CoachPoses[i].m_Transform;
                m_CoachPoses[i].m_Coach.m_InTrainNum--;
                m_CoachPoses[i + 1].m_Coach = null;
			}
		}
		
		_TestCoachNum--;
		if (co.m_State == Coach.State.BagDrag)
		{
			AdjustTrainPos(_TestCoachNum);
		}
		AdjustCoachPos(-1);
    }

    public void TestRemoveCoach(Coach co)
    {
        for (int i = 0; i < 3; i++)
        {
			TestRemoveCoach(co, i);
        }
    }

    /// <summary>
    /// Tweens every seated coach back to its slot origin except the one at except; -1 excludes
    /// none.
    /// </summary>
    public void AdjustCoachPos(int except = -1)
    {
        for (int i = 0; i < 4; i++)
        {
            if (i != except && m_CoachPoses[i].m_Coach)
            {
                TweenPosition.Begin(m_CoachPoses[i].m_Coach.gameObject, 0.15f, Vector3.zero);
            }
        }
    }

    /// <summary>
    /// Moves the head, slots and hinges left of their start positions by half a spacing per coach
    /// to keep the train centred. With a spacing of 150 and 2 coaches, each moves 150. Counts
    /// outside 0..4 are ignored.
    /// </summary>
    public void AdjustTrainPos(int coachNum)
    {
        if (coachNum > 4 || coachNum < 0)
        {
            return;
        }

       	float pos = coachNum * _CoachPosDistance * 0.5f;

		TweenPosition.Begin(m_HeadPos, 0.15f, new Vector3(_HeadStartPos.x - pos, 0));
        for (int i = 0; i < 4; i++)
        {
			TweenPosition.Begin(m_CoachPoses[i].m_Transform.gameObject, 0.15f, new Vector3(m_CoachPoses[i].m_StartPos.x - pos, 0));
		}
		for (int i = 0; i < 3; i++)
        {
			TweenPosition.Begin(m_HingePoses[i].m_Transform.gameObject, 0.15f, new Vector3(m_HingePoses[i].m_StartPos.x - pos, m_HingePoses[i].m_StartPos.y));
		}
    }

    /// <summary>
    /// Commits co to slot num, previewing it first if needed. A coach pushed into slot 3 goes back
    /// to its bag slot and the preview count drops. Only a coach coming from the bag raises
    /// m_BindingCoachNum; a reordered bound coach keeps the count.
    /// </summary>
    public void AddCoach(Coach co, int num)
    {
		if (m_CoachPoses[num].m_Coach != co)
		{
			TestAddCoach(co, num);
		}

		if (m_CoachPoses[3].m_Coach)
		{
			_Bag.AddCoach(m_CoachPoses[3].m_Coach, m_CoachPoses[3].m_Coach.m_InBagNum, 0.3f);
			
			_TestCoachNum--;
			m_CoachPoses[3].m_Coach = null;
		}
		
		co.transform.parent = m_CoachPoses[num].m_Transform;
        TweenPosition.Begin(co.gameObject, 0.15f, Vector3.zero);
        TweenScale.Begin(co.gameObject, 0.15f, new Vector3(1f, 1f));

        if (co.m_State == Coach.State.BagDrag)
        {
            m_BindingCoachNum++;
        }
		_TestCoachNum = m_BindingCoachNum;

        co.m_InTrainNum = num;
		co.m_State = Coach.State.Binding;
        
        AdjustTrainPos(m_BindingCoachNum);
    }

    /// <summary>
    /// Lowers the committed count, which through the setter changes the bindable slots, and then
    /// recentres the train.
    /// </summary>
    public void RemoveCoach(Coach co, int num)
    {
        m_BindingCoachNum--;
		_TestCoachNum = m_BindingCoachNum;
		AdjustTrainPos(m_BindingCoachNum);
    }

	/// <summary>
	/// Requires slots 0..2 all to hold coaches, and disables their 2D colliders.
	/// </summary>
	public void EndSelect()
	{
		m_CoachPoses[0].m_Coach.collider2D.enabled = false;
		m_CoachPoses[1].m_Coach.collider2D.enabled = false;
		m_CoachPoses[2].m_Coach.collider2D.enabled = false;
	}
}
