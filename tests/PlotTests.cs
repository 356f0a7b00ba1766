// The plots on the experience scene of DriveTests.cs.
using System.Linq;
using UnityEngine;
using Xunit;

public class PlotTests : GameTest
{
	/// <summary>A sign plot at x with its sign 300 px before it and its pole hanging right.</summary>
	static T SignPlot<T>(GameObject page, float x) where T : Plot
	{
		T plot = Boot.Make(typeof(T).Name, page, new Vector3(x, 0, 0), typeof(T)).GetComponent<T>();
		// Assigning through the dynamic alias lets the helper set m_Sign, m_Reset and m_Pole on
		// whichever T it builds. These members are resolved at run time, so a T without one of
		// them throws here, not at compile time.
		dynamic p = plot;
		plot.m_CameraCenter = Boot.Make("Center", plot.gameObject, new Vector3(0, 100, 0)).transform;
		// The sign is parented to the page rather than to the plot. Its x of x - 300 is therefore
		// a page position, 300 px left of the plot.
		p.m_Sign = E.Box(Boot.Make("Sign", page, new Vector3(x - 300, 0, 0), typeof(Animator)), 20);
		p.m_Reset = Boot.Make("Reset", page);
		GameObject pole = p.m_Pole = E.Box(E.Sprite("Pole", plot.gameObject, 0, "f0", typeof(TweenScale)), 40, 200, false);
		// This quaternion is a turn of 135 degrees about z. The drag in the first test then brings
		// the pole to between 213 and 214 degrees.
		pole.transform.localRotation = new Quaternion(0, 0, 0.9238796f, 0.3826835f);
		TweenScale pulse = pole.GetComponent<TweenScale>();
		// With from and to both at one, any pulse the plot plays on the pole leaves its scale
		// unchanged.
		pulse.from = pulse.to = Vector3.one;
		return plot;
	}

	/// <summary>
	/// Brings the train into a sign plot and checks each stage. Control must be taken from the
	/// player while the finger is still held. The finger is then lifted, and 2.05 s is allowed for
	/// the zoom. Used by both sign-plot tests after E.Load.
	/// </summary>
	static void DriveToTheSign(Plot plot)
	{
		E.Hold();
		// The 5 is the time limit given to RunUntil. If the plot has not reached ComeIn by then,
		// the test fails here.
		Assert.True(Host.RunUntil(() => plot.m_PlotState == Plot.State.ComeIn, 5));
		Assert.Equal(ExpTrain.State.LostControl, E.Train.m_State);
		Assert.False(((dynamic)plot).m_Sign.collider2D.enabled);
		// The finger is lifted only after the plot has taken over, so releasing it here does not
		// hand control back.
		Host.FingerUp(0, Vector2.zero);
		Host.Run(2.05f);
		Zoomed(plot);
		// The train's right marker must end left of the plot's origin, so the train halts before
		// reaching the plot.
		Assert.True(E.Train.m_RightPos.position.x < plot.transform.position.x);
	}

	/// <summary>
	/// Shared check of the zoomed-in plot state, also used by the crane, dock and plane plots: the
	/// camera is at orthographic size 0.65, centred on m_CameraCenter, and no longer following the
	/// train.
	/// </summary>
	static void Zoomed(Plot plot)
	{
		Assert.Equal(Plot.State.InPlot, plot.m_PlotState);
		Assert.Equal(ExpTrain.State.InSystemControl, E.Train.m_State);
		Assert.Equal(0.65f, Camera.main.orthographicSize);
		Assert.True(Camera.main.transform.position == plot.m_CameraCenter.position);
		Assert.False(Camera.main.GetComponent<CameraFollow>().enabled);
	}

	/// <summary>
	/// Expects the completion lever to have just played Appear, then pulls it by pull. Afterwards
	/// control, orthographic size 1 and camera follow must all be restored. The crane passes -150
	/// instead of the default -300.
	/// </summary>
	static void HandedBack(float pull = -300)
	{
		Assert.Equal("Appear", E.Ms.m_Complete.m_Pull.GetComponent<Animator>().played.Last());
		E.Pull(pull);
		Assert.Equal(ExpTrain.State.InPlayerControl, E.Train.m_State);
		Assert.Equal(1, Camera.main.orthographicSize);
		Assert.True(Camera.main.GetComponent<CameraFollow>().enabled);
	}

	[Fact]
	public void SignStopsTheTrainZoomsInTheDraggedPoleTurnsTheRoadAndTheLeverHandsControlBack()
	{
		PlotChangeRoad plot = null;
		Transform ramp = null;
		// The callback fills pages[0] before E.Load builds the scene. The test reads plot and ramp
		// from the locals it assigns.
		E.Register(ExportType.GooglePaid, pages =>
		{
			plot = SignPlot<PlotChangeRoad>(pages[0], 900);
			plot.m_Base = E.Sprite("Base", plot.gameObject, 0);
			GameObject branch = Boot.Make("Branch", pages[0], new Vector3(1000, 0, 0));
			plot.m_Road = E.Sprite("Road", branch, 0);
			plot.m_RotateRoad = Boot.Make("Turn", branch, typeof(RotateRoad)).GetComponent<RotateRoad>();
			// The ramp is a 100 x 20 box whose transform is both RotateRoad's m_Road and the ramp
			// checked after hand-back.
			ramp = plot.m_RotateRoad.m_Road = E.Box(Boot.Make("Ramp", branch), 100, 20).transform;
		});
		E.Load();
		DriveToTheSign(plot);

		Vector3 pole = plot.m_Pole.transform.position;
		// OnDragOver is sent before the finger goes down. The finger starts 0.3 above the pole's
		// pivot and moves 0.2 left, turning the pole.
		Host.Send(plot.m_Pole, "OnDragOver");
		Host.FingerDown(0, E.Screen(pole + new Vector3(0, 0.3f)));
		Host.FingerMove(0, E.Screen(pole + new Vector3(-0.2f, 0.3f)));
		Assert.InRange(plot.m_Pole.transform.localRotation.eulerAngles.z, 213, 214);
		// Ending the drag with OnDragOut and a finger-up commits the road choice. The next
		// assertion expects Left.
		Host.Send(plot.m_Pole, "OnDragOut");
		Host.FingerUp(0, Vector2.zero);
		Assert.Equal(PlotChangeRoad.RoadState.Left, plot.m_RoadState);
		Assert.True(Logged("sound: track_change on Road") > 0);
		// 1.1 s lets the road's turn finish before its rotation is compared exactly.
		Host.Run(1.1f);
		Assert.Equal(new Quaternion(0, 0, 0.1166707f, 0.9931707f), plot.m_Road.transform.localRotation);
		Assert.True(Logged("sound: train-complete-alert") > 0);
		HandedBack();
		// After hand-back the ramp's collider must be solid, not a trigger. The base sprite's
		// depth must be 61.
		Assert.False(ramp.collider2D.isTrigger);
		Assert.Equal(61, plot.m_Base.GetComponent<UISprite>().depth);

		// Driving on makes RotateRoad turn the ramp. It must pass between z 0.1 and 0.2 within 5 s
		// and reach _EndQua within 3 s more. The sign then plays Green.
		E.Hold();
		Assert.True(Host.RunUntil(() => ramp.localRotation.z < 0.2f && ramp.localRotation.z > 0.1f, 5));
		Assert.True(Logged("sound: track_change (loop) on Turn", Logged("sound: track_change on Road")) > 0);
		Assert.True(Host.RunUntil(() => ramp.localRotation == plot.m_RotateRoad._EndQua, 3));
		Assert.Equal("Green", plot.m_Sign.GetComponent<Animator>().played.Last());
		Assert.True(Logged("sound: bleeps_loop (loop) on Sign") > 0);
	}

	[Fact]
	public void BridgeSignPlotTurnsBothRoadsWhenThePoleIsFlicked()
	{
		PlotBridge8 plot = null;
		E.Register(ExportType.GooglePaid, pages =>
		{
			plot = SignPlot<PlotBridge8>(pages[0], 900);
			plot.m_RoadL = Boot.Make("RoadL", plot.gameObject);
			plot.m_RoadR = Boot.Make("RoadR", plot.gameObject);
			plot.m_BodyRoadL = Boot.Make("BodyL", plot.gameObject).transform;
			plot.m_BodyRoadR = Boot.Make("BodyR", plot.gameObject).transform;
			// Both start rotations share one value, so the final check can compare the right body
			// against m_R_StartQua.
			plot.m_L_StartQua = plot.m_R_StartQua = new Quaternion(0, 0, 0.2f, 1);
		});
		E.Load();
		DriveToTheSign(plot);
		// Before the flick the left body is still near zero rotation.
		Assert.InRange(plot.m_BodyRoadL.localRotation.z, -0.01f, 0.01f);

		Vector3 pole = plot.m_Pole.transform.position;
		// The same finger gesture as in the change-road test, but with no OnDragOver or OnDragOut
		// messages.
		Host.FingerDown(0, E.Screen(pole + new Vector3(0, 0.3f)));
		Host.FingerMove(0, E.Screen(pole + new Vector3(-0.2f, 0.3f)));
		Host.FingerUp(0, Vector2.zero);
		Assert.Equal(PlotBridge8.RoadState.Left, plot.m_RoadState);
		Assert.True(Logged("sound: bridge_change on PlotBridge8", Logged("sound: brakes-air")) > 0);
		Host.Run(1.1f);
		// After 1.1 s the right road must be back at the identity rotation.
		Assert.Equal(new Quaternion(0, 0, 0, 1), plot.m_RoadR.transform.localRotation);
		HandedBack();
		E.Hold();
		// Once the train drives on after hand-back, the right body must return to m_R_StartQua
		// within 5 s.
		Assert.True(Host.RunUntil(() => plot.m_BodyRoadR.localRotation == plot.m_R_StartQua, 5));
	}

	[Fact]
	public void TouchedCraneAndDockStopTheTrainAndWorkByTouch()
	{
		PlotCrane crane = null;
		PlotDock dock = null;
		E.Register(ExportType.GooglePaid, pages =>
		{
			crane = E.Box(Boot.Make("Crane", pages[0], new Vector3(300, 0, 0), typeof(PlotCrane)), 1000).GetComponent<PlotCrane>();
			// The crane is scaled to 0.4 and uses its own transform as camera center. The dock
			// below does the same.
			crane.transform.localScale = Vector3.one * 0.4f;
			crane.m_CameraCenter = crane.transform;
			crane.Box = E.Sprite("Box", crane.gameObject, 0);
			crane.CraneUp = Boot.Make("Up", crane.gameObject);
			crane.CraneD = Boot.Make("Down", crane.gameObject);
			crane.Hinger = Boot.Make("Hinger", crane.gameObject);
			dock = E.Box(Boot.Make("Dock", pages[0], new Vector3(150, 0, 0), typeof(PlotDock)), 400).GetComponent<PlotDock>();
			dock.m_CameraCenter = dock.transform;
			dock.Crane = Boot.Make("DockCrane", dock.gameObject);
			dock.Rota = Boot.Make("Rota", dock.Crane);
			dock.Box = Boot.Make("Hook", dock.Rota);
			dock.BoxBody = Boot.Make("Cargo", dock.Box);
			dock.Rope1 = Boot.Make("Rope1", dock.Rota);
			dock.Rope2 = Boot.Make("Rope2", dock.Rota);
			dock.Rope3 = E.Anim<SpriteAnimation>("Rope3", dock.Rota, 0).gameObject;
			dock.Ship = Boot.Make("Ship", pages[0], new Vector3(600, -300, 0));
			dock.IdleBoxes = Enumerable.Range(0, 4).Select(i => Boot.Make("Idle", dock.gameObject)).ToArray();
		});
		E.Load();
		// Unlike the sign plots, pressing the crane's box starts ComeIn at once, without the train
		// driving to it.
		Host.Send(crane.Box, "OnPress", true);
		Assert.Equal(Plot.State.ComeIn, crane.m_PlotState);
		Host.Run(2.05f);
		Zoomed(crane);
		// Expected values alternate between two checks. Even presses compare the box sprite's
		// height: i = 0 gives 450 and i = 2 gives 600. Odd presses compare the hinger's local x: i
		// = 1 gives 37 and i = 3 gives 300.
		float[] moves = { 450, 37, 600, 300 };
		for (int i = 0; i < 4; i++)
		{
			Host.Send(crane.Box, "OnPress", true);
			// 1.55 s per press lets each crane move finish before it is measured.
			Host.Run(1.55f);
			Assert.Equal(moves[i], i % 2 == 0 ? crane.Box.GetComponent<UISprite>().height : crane.Hinger.transform.localPosition.x);
		}
		// The crane is pressed five times in all, but exactly four crane_forest entries are
		// expected.
		Assert.Equal(4, Host.Log.Count(l => l == "sound: crane_forest on Crane"));
		HandedBack(-150);

		Host.Send(dock.BoxBody, "OnPress", true);
		Host.Run(2.05f);
		Zoomed(dock);
		// Pressing the dock crane moves the cargo onto the ship after 2.1 s. The horn follows 0.6
		// s later. After 4 s more the cargo is back on the hook and the first idle box is hidden.
		Host.Send(dock.Crane, "OnPress", true);
		Host.Run(2.1f);
		Assert.Same(dock.Ship.transform, dock.BoxBody.transform.parent);
		Host.Run(0.6f);
		Assert.True(Logged("sound: ship_horn on Ship") > 0);
		Host.Run(4);
		Assert.Same(dock.Box.transform, dock.BoxBody.transform.parent);
		Assert.Equal(new[] { false, true, true, true }, dock.IdleBoxes.Select(b => b.activeSelf));
		// A pull of only -10 must leave the train in system control. Only the full default pull in
		// HandedBack hands it back.
		E.Pull(-10);
		Assert.Equal(ExpTrain.State.InSystemControl, E.Train.m_State);
		HandedBack();
	}

	[Fact]
	public void TouchedPlaneFollowsTouchesAndCarriesAirportBoxes()
	{
		PlotPlane plane = null;
		// hold starts inside the plane on the rope. crate and crate2 wait on the ground at x 900
		// and 1300.
		AirportBox hold = null, crate = null, crate2 = null;
		E.Register(ExportType.GooglePaid, pages =>
		{
			GameObject go = E.Box(Boot.Anim("Plane", pages[0], E.Atlas, "f").gameObject, 200, 100, false);
			go.tag = "Plane";
			go.transform.localPosition = new Vector3(600, 200, 0);
			go.AddComponent<TweenPosition>().enabled = false;
			plane = go.AddComponent<PlotPlane>();
			plane.m_CameraCenter = pages[0].transform;
			plane.m_RopeHJ2D = Boot.Make("Rope", go, new Vector3(0, -90, 0), typeof(HingeJoint2D)).GetComponent<HingeJoint2D>();
			plane.m_RopeHJ2D.connectedAnchor = new Vector2(0, 60);
			hold = E.Box(Boot.Make("Hold", go, new Vector3(0, -150, 0), typeof(Rigidbody2D), typeof(AirportBox)), 50, 50).GetComponent<AirportBox>();
			crate = E.Box(Boot.Make("Crate", pages[0], new Vector3(900, -300, 0), typeof(Rigidbody2D), typeof(AirportBox)), 50, 50, false).GetComponent<AirportBox>();
			crate2 = E.Box(Boot.Make("Crate2", pages[0], new Vector3(1300, -300, 0), typeof(Rigidbody2D), typeof(AirportBox)), 50, 50, false).GetComponent<AirportBox>();
			hold.m_State = AirportBox.State.InPlane;
			hold.m_Plane = crate.m_Plane = crate2.m_Plane = plane;
			// The rope joint is connected to hold's body, matching its InPlane state.
			plane.m_RopeHJ2D.connectedBody = hold.rigidbody2D;
		});
		E.Load();
		Host.Send(plane.gameObject, "OnPress", true);
		Assert.True(Logged("sound: helicopters_loop (loop) on Plane") > 0);
		Host.Run(2.05f);
		Zoomed(plane);
		// After zooming, the plane must have moved to (-254, 300) in local space.
		Assert.Equal(new Vector3(-254, 300, 0), plane.transform.localPosition);

		// Tapping 150 * E.Px above a crate sends the plane to fetch it. The plane has 6 s to pick
		// it up.
		Host.FingerDown(0, E.Screen(crate.transform.position + new Vector3(0, 150 * E.Px)));
		Host.FingerUp(0, Vector2.zero);
		Assert.True(Host.RunUntil(() => crate.m_State == AirportBox.State.InPlane, 6));
		Assert.Same(crate.rigidbody2D, plane.m_RopeHJ2D.connectedBody);
		// Picking up a crate moves the rope to it and puts hold in the InGround state.
		Assert.Equal(AirportBox.State.InGround, hold.m_State);
		Assert.True(Host.RunUntil(() => plane.transform.localPosition == new Vector3(-254, 300, 0), 5));
		Host.Step();
		// Once the plane is back at (-254, 300), one step settles the crate 150 below it: 300 -
		// 150 = 150.
		Assert.InRange(Vector3.Distance(new Vector3(-254, 150, 0), crate.transform.localPosition), 0, 0.01f);

		// Pressing the carried crate drops it. The rope goes back to hold, which becomes InPlane
		// within 1.05 s, and the plane's TweenPosition is off.
		Host.Send(crate.gameObject, "OnPress", true);
		Assert.Equal(AirportBox.State.InGround, crate.m_State);
		Assert.Same(hold.rigidbody2D, plane.m_RopeHJ2D.connectedBody);
		Host.Run(1.05f);
		Assert.Equal(AirportBox.State.InPlane, hold.m_State);
		Assert.False(plane.GetComponent<TweenPosition>().enabled);

		Host.FingerDown(0, E.Screen(crate2.transform.position + new Vector3(0, 150 * E.Px)));
		Host.FingerUp(0, Vector2.zero);
		Assert.True(Host.RunUntil(() => crate2.m_State == AirportBox.State.InPlane, 7));
		// With the rope at its built (0, -90) offset, hung is the plane's local position less 150
		// in y: -90 - 60. This is where crate2 must hang.
		Vector3 hung = plane.m_RopeHJ2D.transform.localPosition + plane.transform.localPosition - new Vector3(0, 60, 0);
		Host.Step();
		// The first crate must still be where it was dropped, at (-254, 150).
		Assert.InRange(Vector3.Distance(new Vector3(-254, 150, 0), crate.transform.localPosition), 0, 0.01f);
		Assert.InRange(Vector3.Distance(hung, crate2.transform.localPosition), 0, 0.01f);
		Host.Send(crate2.gameObject, "OnPress", true);
		Host.Run(1.05f);
		Assert.Same(hold.rigidbody2D, plane.m_RopeHJ2D.connectedBody);
		// After pressing crate2 the rope is back on hold, yet crate2 must still be at hung.
		Assert.InRange(Vector3.Distance(hung, crate2.transform.localPosition), 0, 0.01f);
		HandedBack();
	}
}
