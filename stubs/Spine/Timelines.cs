// Stand-in for the parts of the Spine runtime (a 2D skeletal animation library) that src/Spine/
// calls, written from those callers: bones and their setup data, Animation.binarySearch over keyed
// times, CurveTimeline with linear, stepped and Bezier segments, and TranslateTimeline's [time, x, y]
// keys.
namespace Spine
{
	public class ExposedList<T>
	{
		public T[] Items = new T[0];
		public int Count;

		public void Add(T item)
		{
			if (Count == Items.Length) System.Array.Resize(ref Items, Count * 2 + 1);
			Items[Count++] = item;
		}
	}

	public class BoneData
	{
		public float x, y, rotation, scaleX = 1, scaleY = 1;
	}

	public class Bone
	{
		public BoneData data;
		public float x, y, rotation, scaleX, scaleY;

		public Bone(BoneData data)
		{
			this.data = data;
			x = data.x;
			y = data.y;
			rotation = data.rotation;
			scaleX = data.scaleX;
			scaleY = data.scaleY;
		}
	}

	public class Skeleton
	{
		public ExposedList<Bone> bones = new ExposedList<Bone>();
	}

	public class Event { }

	public class Animation
	{
		/// <summary>
		/// values holds keys of step floats each, the key's time first; returns the index of the
		/// first key whose time is past target (the last key when none is).
		/// </summary>
		public static int binarySearch(float[] values, float target, int step)
		{
			int low = 0, high = values.Length / step - 1;
			while (low < high)
			{
				int mid = (low + high) / 2;
				if (values[mid * step] <= target) low = mid + 1;
				else high = mid;
			}
			return low * step;
		}
	}

	public abstract class CurveTimeline
	{
		const float LINEAR = 0, STEPPED = 1, BEZIER = 2;
		// For the segment after each key: its kind, then a Bezier's control points x1, y1, x2, y2.
		readonly float[] curves;

		protected CurveTimeline(int frameCount)
		{
			curves = new float[System.Math.Max(0, frameCount - 1) * 5];
		}

		public void SetStepped(int frameIndex) { curves[frameIndex * 5] = STEPPED; }

		/// <summary>A Bezier from (0, 0) to (1, 1) through the control points (cx1, cy1) and (cx2, cy2).</summary>
		public void SetCurve(int frameIndex, float cx1, float cy1, float cx2, float cy2)
		{
			int i = frameIndex * 5;
			curves[i] = BEZIER;
			curves[i + 1] = cx1;
			curves[i + 2] = cy1;
			curves[i + 3] = cx2;
			curves[i + 4] = cy2;
		}

		/// <summary>Eases a 0..1 share of the segment after frameIndex by that segment's curve.</summary>
		public float GetCurvePercent(int frameIndex, float percent)
		{
			int i = frameIndex * 5;
			if (curves[i] == STEPPED) return 0;
			if (curves[i] != BEZIER) return percent;
			float low = 0, high = 1, t = percent;
			for (int n = 0; n < 30; n++)
			{
				t = (low + high) / 2;
				if (Bezier(t, curves[i + 1], curves[i + 3]) < percent) low = t;
				else high = t;
			}
			return Bezier(t, curves[i + 2], curves[i + 4]);
		}

		static float Bezier(float t, float c1, float c2)
		{
			float u = 1 - t;
			return 3 * u * u * t * c1 + 3 * u * t * t * c2 + t * t * t;
		}

		public abstract void Apply(Skeleton skeleton, float lastTime, float time, ExposedList<Event> firedEvents, float alpha);
	}

	public class TranslateTimeline : CurveTimeline
	{
		protected int boneIndex;
		protected float[] frames;

		public TranslateTimeline(int frameCount)
			: base(frameCount)
		{
			frames = new float[frameCount * 3];
		}

		public void SetFrame(int frameIndex, float time, float x, float y)
		{
			frameIndex *= 3;
			frames[frameIndex] = time;
			frames[frameIndex + 1] = x;
			frames[frameIndex + 2] = y;
		}

		public override void Apply(Skeleton skeleton, float lastTime, float time, ExposedList<Event> firedEvents, float alpha)
		{
			if (time < frames[0]) return;
			Bone bone = skeleton.bones.Items[boneIndex];
			int i = time >= frames[frames.Length - 3] ? frames.Length - 3 : Animation.binarySearch(frames, time, 3);
			float x = frames[i + 1], y = frames[i + 2];
			if (i > 0 && time < frames[i])
			{
				float percent = GetCurvePercent(i / 3 - 1, (time - frames[i - 3]) / (frames[i] - frames[i - 3]));
				x = frames[i - 2] + (x - frames[i - 2]) * percent;
				y = frames[i - 1] + (y - frames[i - 1]) * percent;
			}
			bone.x += (bone.data.x + x - bone.x) * alpha;
			bone.y += (bone.data.y + y - bone.y) * alpha;
		}
	}
}
