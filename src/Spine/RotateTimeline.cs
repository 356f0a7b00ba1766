/*
 * Animates one bone's rotation from keyframes stored as time and angle pairs in a flat array.
 * Apply finds the keyframes around the given time and eases between them with the base curve. It
 * then moves the bone toward its setup rotation plus the keyed angle, weighted by alpha. Angle
 * differences are wrapped into -180..180 so the bone turns the shorter way.
 */
using Spine;

namespace Spine {
	public class RotateTimeline : CurveTimeline {
		protected const int PREV_FRAME_TIME = -2;
		protected const int FRAME_VALUE = 1;

		internal int boneIndex;
		internal float[] frames;

		public RotateTimeline (int frameCount)
			: base(frameCount) {
			// Two floats per keyframe, time then angle, so frameCount << 1 equals frameCount * 2.
			frames = new float[frameCount << 1];
		}

		public int BoneIndex {
			get { return boneIndex; }
			set { boneIndex = value; }
		}

		public float[] Frames {
			get { return frames; }
			set { frames = value; }
		}

		/// <summary>Sets the time and angle of the specified keyframe.</summary>
		public void SetFrame (int frameIndex, float time, float angle) {
			frameIndex *= 2;
			frames[frameIndex] = time;
			frames[frameIndex + 1] = angle;
		}

		public override void Apply (Skeleton skeleton, float lastTime, float time, ExposedList<Event> firedEvents, float alpha) {
			float[] frames = this.frames;
			if (time < frames[0]) {
				return; // Time is before first frame.
			}

			Bone bone = skeleton.bones.Items[boneIndex];

			if (time >= frames[frames.Length - 2]) { // Time is after last frame.
				// Example: setup 0, last key 350 and current 10 give 340, which wraps to -20, so
				// the bone turns back 20 degrees rather than forward 340.
				float amount = bone.data.rotation + frames[frames.Length - 1] - bone.rotation;
				while (amount > 180)
					amount -= 360;
				while (amount < -180)
					amount += 360;
				bone.rotation += amount * alpha;
				return;
			}

			// Interpolate between the last frame and the current frame.
			int frameIndex = Animation.binarySearch(frames, time, 2);
			float prevFrameValue = frames[frameIndex - 1];
			float frameTime = frames[frameIndex];
			// frameIndex is used as the time slot of the later keyframe. With a previous time of
			// 1, a later time of 2 and time 1.25, percent is 1 - (-0.75 / -1) = 0.25.
			float percent = 1 - (time - frameTime) / (frames[frameIndex + PREV_FRAME_TIME] - frameTime);
			percent = GetCurvePercent((frameIndex >> 1) - 1, percent < 0 ? 0 : (percent > 1 ? 1 : percent));

			// Wrapped first so that keys of 170 and -170 give a step of 20, not -340.
			float amount2 = frames[frameIndex + FRAME_VALUE] - prevFrameValue;
			while (amount2 > 180)
				amount2 -= 360;
			while (amount2 < -180)
				amount2 += 360;
			amount2 = bone.data.rotation + (prevFrameValue + amount2 * percent) - bone.rotation;
			while (amount2 > 180)
				amount2 -= 360;
			while (amount2 < -180)
				amount2 += 360;
			bone.rotation += amount2 * alpha;
		}
	}
}
