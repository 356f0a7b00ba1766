// Stand-in for FingerGestures (a Unity touch-input plug-in): the static finger events and Touches
// that src/ uses. The host raises them through Host.FingerDown, FingerMove and FingerUp.
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Keeps pressed fingers in Touches from Down to Up and raises finger events through Engine.Safe;
/// Up reports seconds held since Down, and Clear drops all handlers and fingers.
/// </summary>
public static class FingerGestures
{
	public delegate void FingerDownEventHandler(int fingerIndex, Vector2 fingerPos);
	public delegate void FingerUpEventHandler(int fingerIndex, Vector2 fingerPos, float timeHeldDown);
	public delegate void FingerMoveEventHandler(int fingerIndex, Vector2 fingerPos);
	public delegate void FingerDragMoveEventHandler(int fingerIndex, Vector2 fingerPos, Vector2 delta);

	public static event FingerDownEventHandler OnFingerDown;
	public static event FingerUpEventHandler OnFingerUp;
	public static event FingerMoveEventHandler OnFingerMove;
	public static event FingerDragMoveEventHandler OnFingerDragMove;

	public sealed class Finger
	{
		public int Index;
		public Vector2 Position;
		internal float m_DownTime;
	}

	public static readonly List<Finger> Touches = new List<Finger>();

	static Finger Get(int index)
	{
		return Touches.Find(f => f.Index == index);
	}

	internal static void Down(int index, Vector2 pos)
	{
		Touches.Add(new Finger { Index = index, Position = pos, m_DownTime = Time.time });
		Engine.Safe(OnFingerDown, index, pos);
	}

	internal static void Move(int index, Vector2 pos)
	{
		Finger finger = Get(index);
		Vector2 delta = pos - finger.Position;
		finger.Position = pos;
		Engine.Safe(OnFingerMove, index, pos);
		Engine.Safe(OnFingerDragMove, index, pos, delta);
	}

	internal static void Up(int index, Vector2 pos)
	{
		Finger finger = Get(index);
		Touches.Remove(finger);
		Engine.Safe(OnFingerUp, index, pos, Time.time - finger.m_DownTime);
	}

	internal static void Clear()
	{
		OnFingerDown = null;
		OnFingerUp = null;
		OnFingerMove = null;
		OnFingerDragMove = null;
		Touches.Clear();
	}
}
