// Stand-in for Spine's Unity component (Spine runtime): SkeletonAnimation with a state that keeps the
// playing and queued animations per track. Nothing is drawn or timed.
using System.Collections.Generic;
using UnityEngine;

namespace Spine
{
	public class TrackEntry
	{
		public string animationName;
		public bool loop;
		public float delay;
		public TrackEntry next;
	}

	public class AnimationState
	{
		readonly Dictionary<int, TrackEntry> tracks = new Dictionary<int, TrackEntry>();

		public TrackEntry GetCurrent(int trackIndex)
		{
			TrackEntry entry;
			return tracks.TryGetValue(trackIndex, out entry) ? entry : null;
		}

		/// <summary>Plays the animation at once; what was queued on the track is dropped.</summary>
		public TrackEntry SetAnimation(int trackIndex, string animationName, bool loop)
		{
			return tracks[trackIndex] = new TrackEntry { animationName = animationName, loop = loop };
		}

		/// <summary>Queues the animation after the last one on the track.</summary>
		public TrackEntry AddAnimation(int trackIndex, string animationName, bool loop, float delay)
		{
			TrackEntry entry = new TrackEntry { animationName = animationName, loop = loop, delay = delay };
			TrackEntry last = GetCurrent(trackIndex);
			if (last == null) return tracks[trackIndex] = entry;
			while (last.next != null) last = last.next;
			return last.next = entry;
		}
	}
}

namespace Spine.Unity
{
	public class SkeletonAnimation : MonoBehaviour
	{
		readonly AnimationState m_State = new AnimationState();

		public AnimationState state { get { return m_State; } }
	}
}
