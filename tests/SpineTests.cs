// Keyed bone rotation and scale through the project's Spine timelines, and the
// viewport camera.
using Spine;
using UnityEngine;
using Xunit;

public class SpineTests : GameTest
{
	static Bone OneBone(Skeleton skeleton, BoneData data)
	{
		Bone bone = new Bone(data);
		skeleton.bones.Add(bone);
		return bone;
	}

	[Fact]
	public void RotateKeysTurnTheBoneBetweenAndAfterKeysTheShortWay()
	{
		Skeleton skeleton = new Skeleton();
		Bone bone = OneBone(skeleton, new BoneData());
		// Two keys, rotation 0 at time 1 and 100 at time 1.5; the timeline's bone index is left at
		// its default, so it drives the only bone.
		RotateTimeline timeline = new RotateTimeline(2);
		timeline.SetFrame(0, 1.0f, 0);
		timeline.SetFrame(1, 1.5f, 100);
		// Before the first key the rotation is left at 0.
		timeline.Apply(skeleton, 0, 0.5f, null, 1);
		Assert.Equal(0, bone.rotation);
		// At 1.2 the time is 0.4 of the way from 1 to 1.5, so 0 + 0.4 × 100 gives 40.
		timeline.Apply(skeleton, 0, 1.2f, null, 1);
		Assert.Equal(40, bone.rotation, 3);
		timeline.SetFrame(1, 1.5f, 170);
		bone.rotation = -170;
		// After the last key the target is setup 0 plus 170; from -170 the short way is -20 rather
		// than +340, giving -190 instead of 170.
		timeline.Apply(skeleton, 0, 2f, null, 1);
		Assert.Equal(-190, bone.rotation, 3);
		// A stepped first key holds its value of 0 until the next key, so 1.2 no longer
		// interpolates.
		timeline.SetStepped(0);
		bone.rotation = 0;
		timeline.Apply(skeleton, 0, 1.2f, null, 1);
		Assert.Equal(0, bone.rotation, 3);
	}

	[Fact]
	public void ScaleKeysMultiplyTheSetupScale()
	{
		Skeleton skeleton = new Skeleton();
		Bone bone = OneBone(skeleton, new BoneData { scaleX = 2, scaleY = 2 });
		ScaleTimeline timeline = new ScaleTimeline(2);
		timeline.SetFrame(0, 1, 1, 1);
		timeline.SetFrame(1, 2, 2, 3);
		// At 1.25 the keys are a quarter of the way, x 1.25 and y 1.5, which times setup 2 gives
		// 2.5 and 3; alpha 0.5 moves halfway from the bone's 2, giving 2.25 and 2.5.
		timeline.Apply(skeleton, 0, 1.25f, null, 0.5f);
		Assert.Equal(2.25f, bone.scaleX, 3);
		Assert.Equal(2.5f, bone.scaleY, 3);
		// Past the last key at full alpha, key scale 2 and 3 times setup 2 gives 4 and 6.
		timeline.Apply(skeleton, 0, 3, null, 1);
		Assert.Equal(4, bone.scaleX, 3);
		Assert.Equal(6, bone.scaleY, 3);
	}

	[Fact]
	public void ViewportSetsItsCameraToTheRegionBetweenItsCorners()
	{
		UIViewport viewport = null;
		Host.Build(() =>
		{
			Boot.Make("Main", null, typeof(Camera)).tag = "MainCamera";
			viewport = Boot.Make("Viewport", null, typeof(UIViewport)).GetComponent<UIViewport>();
			viewport.topLeft = Boot.Make("TopLeft", null, new Vector3(-2f / 3, 0.5f, 0)).transform;
			viewport.bottomRight = Boot.Make("BottomRight", null, new Vector3(2f / 3, -0.5f, 0)).transform;
			viewport.fullSize = 1;
		});
		Host.Step(2);
		Camera cam = viewport.camera;
		// The corners span the middle half of the view in each direction, so the rect starts at a
		// quarter and is half wide and half high.
		Assert.Equal(new[] { 0.25f, 0.25f, 0.5f, 0.5f }, new[] { cam.rect.x, cam.rect.y, cam.rect.width, cam.rect.height });
		Assert.Equal(0.5f, cam.orthographicSize, 3);
	}
}
