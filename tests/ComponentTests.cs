/*
 * Tests single game components outside any scene. Each test builds a component's objects with the
 * Build helpers, turns them into an asset with Engine.BuildAsset and places a copy through Place.
 * It then advances the engine clock with Engine.Run or Engine.Frame and checks transforms, active
 * flags, texts, sprites and the engine log. The constructor boots the player on a new temporary
 * device folder, and xUnit creates the class anew for every test, so each test starts on its own
 * folder.
 */
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading.Tasks;
using ixroRex.Map;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static Build;

/// <summary>Components a designer places, each on an object set up as the designer would, over the engine's frames.</summary>
public class ComponentTests
{
	public ComponentTests ()
	{
		// The Guid makes the path unique to this test instance, so files one test saves under the
		// device folder are not seen by another.
		Player.Boot (Path.Combine (Path.GetTempPath (), "game-tests", Guid.NewGuid ().ToString ("N"), "device"), null);
	}

	/// <summary>Built as a prefab, then placed in the scene, so its fields are set before it wakes.</summary>
	static T Place<T> (Func<GameObject> build) where T : Component
	{
		// GetComponent<T> is asked of the instantiated root object, so each build must add T to
		// the object it returns, not to a child.
		return ((GameObject)UnityEngine.Object.Instantiate (Engine.BuildAsset (build))).GetComponent<T> ();
	}

	static MessageBox NoticeBox ()
	{
		return Place<MessageBox> (() => {
			GameObject root = Ui ("MessageBox", null);
			MessageBox box = Add<MessageBox> (root);
			box.imgBackground = Add<Image> (root);
			box.goMessageBox = Ui ("Box", root.transform);
			// The box's Animator starts in Open, so the close test can tell the Close state apart
			// from it.
			Add<Animator> (box.goMessageBox).Play ("Open");
			box.lblMessage = Label ("MessageText", box.goMessageBox.transform);
			return root;
		});
	}

	[Fact]
	public void NoticeBoxShowsUnderItsCanvasAndClosesWithItsCallback ()
	{
		GameObject canvas = Build.Canvas ("MessageCanvas");
		// ShowMe looks for a canvas with this tag and puts the box under it; the next test shows
		// the logged error when no such canvas exists.
		canvas.tag = "MessageBox";
		MessageBox box = NoticeBox ();
		bool closed = false;
		box.ShowMe ("Saved", () => closed = true);
		Assert.Same (canvas.transform, box.transform.parent);
		Assert.Equal ("Saved", box.lblMessage.text);
		// The box starts hidden and is active by 0.3 s, with the background fade about half way,
		// alpha 0.4 to 0.6.
		Assert.False (box.goMessageBox.activeSelf);
		Engine.Run (0.3f);
		Assert.True (box.goMessageBox.activeSelf);
		Assert.InRange (box.imgBackground.alpha, 0.4f, 0.6f);
		// Closing plays the Close state and holds back the callback: it has not run by 0.4 s, has
		// run by 0.6 s, and the box is destroyed by then.
		box.OnCloseClick ();
		Assert.True (box.goMessageBox.GetComponent<Animator> ().GetCurrentAnimatorStateInfo (0).IsName ("Close"));
		Engine.Run (0.4f);
		Assert.False (closed);
		Engine.Run (0.2f);
		Assert.True (closed);
		Assert.True (box == null);
	}

	[Fact]
	public void NoticeBoxWithoutItsCanvasLogsAndShowsNothing ()
	{
		MessageBox box = NoticeBox ();
		box.ShowMe ("Saved");
		// Without the tagged canvas, ShowMe logs and returns before setting the parent or the
		// label text.
		Assert.Contains ("MessageBox -> ShowMe error: You need one canvas with tag named MessageBox", Engine.log);
		Assert.Null (box.transform.parent);
		Assert.Equal (string.Empty, box.lblMessage.text);
	}

	[Fact]
	public void SpinWheelTurnsByTheCurveOnceAndIgnoresASpinWhileSpinning ()
	{
		SpinWheel wheel = Place<SpinWheel> (() => {
			GameObject root = Go ("Wheel", null);
			// A straight curve from (0, 0) to (1, 1) gives a linear ease over the turn.
			Add<SpinWheel> (root).AnimationCurve = new AnimationCurve (new Keyframe (0f, 0f), new Keyframe (1f, 1f));
			return root;
		});
		wheel.transform.eulerAngles = new Vector3 (0f, 0f, 30f);
		wheel.Spin ();
		Engine.Run (1.5f);
		// Part way through, the angle has moved between 100 and 170 degrees past its start of 30.
		Assert.InRange (wheel.transform.eulerAngles.z, 30f + 100f, 30f + 170f);
		// This Spin comes while the first turn still runs and is ignored, so the wheel settles at
		// 300 and stays there for another second.
		wheel.Spin ();
		Engine.Run (1.6f);
		Assert.Equal (300f, wheel.transform.eulerAngles.z);
		Engine.Run (1f);
		Assert.Equal (300f, wheel.transform.eulerAngles.z);
	}

	[Fact]
	public void SpriteSwapperAlternatesDisabledAndEnabled ()
	{
		SpriteSwapper swapper = Place<SpriteSwapper> (() => {
			// The image starts on sound_on, so the first swap must show the disabled sprite and
			// the second brings the enabled one back.
			Image image = Img ("Sound", null, "sound_on");
			SpriteSwapper s = Add<SpriteSwapper> (image.gameObject);
			s.enabledSprite = Art ("sound_on");
			s.disabledSprite = Art ("sound_off");
			return image.gameObject;
		});
		Image shown = swapper.GetComponent<Image> ();
		swapper.SwapSprite ();
		Assert.Equal ("sound_off", shown.sprite.name);
		swapper.SwapSprite ();
		Assert.Equal ("sound_on", shown.sprite.name);
	}

	[Fact]
	public void ShowHideEffectGrowsToItsScaleAndHidesAndDestroys ()
	{
		ShowHideEffScr eff = Place<ShowHideEffScr> (() => {
			GameObject root = Go ("Panel", null);
			// The 0.8 scale set before the component wakes is the size the effect grows back to.
			root.transform.localScale = new Vector3 (0.8f, 0.8f, 1f);
			Add<ShowHideEffScr> (root);
			return root;
		});
		GameObject other = Go ("Other", null);
		eff.SetupAndStartEffectType01 ();
		// Setup drops the scale to 0 at once; after 0.1 s it is part way, and after 1.1 s it is
		// exactly the original again.
		Assert.Equal (0f, eff.transform.localScale.x);
		Engine.Run (0.1f);
		Assert.InRange (eff.transform.localScale.x, 0.01f, 0.79f);
		Engine.Run (1f);
		Assert.Equal (new Vector3 (0.8f, 0.8f, 1f), eff.transform.localScale);
		// HideMeAndDestroy shrinks this panel to zero but destroys the object passed in, not the
		// panel itself.
		eff.HideMeAndDestroy (other);
		Engine.Run (1f);
		Assert.Equal (Vector3.zero, eff.transform.localScale);
		Assert.True (other == null);
		Assert.True (eff != null);
	}

	/// <summary>
	/// isWon takes priority over isTimeUp: (true, true) shows youWonImage, and only when neither is
	/// set does noMoreMoveImage show.
	/// </summary>
	[Theory]
	[InlineData (true, true, "youWonImage")]
	[InlineData (false, true, "timeUpImage")]
	[InlineData (false, false, "noMoreMoveImage")]
	public void EndStageShowsOneResultElasticallyAndPunchesTheMapButton (bool won, bool timeUp, string shown)
	{
		EndStageContainerScr end = Place<EndStageContainerScr> (() => {
			GameObject root = Build.Canvas ("EndStage");
			Add<EndStageContainerScr> (root);
			GameObject container = Ui ("container", root.transform);
			foreach (string name in new[] { "timeUpImage", "youWonImage", "noMoreMoveImage" })
				Add<AudioSource> (Img (name, container.transform, name).gameObject).clip = Sound (name, 1f);
			// gotoMapButton is not assigned here, so the component has to find the button under
			// buttonContainer on its own.
			Btn ("gotoMapButton", Ui ("buttonContainer", container.transform).transform, null, null, "Map");
			return root;
		});
		end.ShowMe (new EndStageContainerScr.EndStageData { isWon = won, isTimeUp = timeUp });
		Transform container = end.transform.Find ("container");
		Assert.Equal (new[] { shown }, new[] { "timeUpImage", "youWonImage", "noMoreMoveImage" }.Where (n => container.Find (n).gameObject.activeSelf).ToArray ());
		Transform image = container.Find (shown), button = end.gotoMapButton.transform;
		float most = 0f, buttonMost = 0f;
		// Two frames pass before the shown image's sound is checked as playing.
		Engine.Frame ();
		Engine.Frame ();
		Assert.True (image.GetComponent<AudioSource> ().isPlaying);
		// Sixty frames record the largest image scale and the widest button swing away from 1;
		// both tweens must still end back at one.
		for (int i = 0; i < 60; i++) {
			Engine.Frame ();
			most = Math.Max (most, image.localScale.x);
			buttonMost = Math.Max (buttonMost, Math.Abs (button.localScale.x - 1f));
		}
		Assert.True (most > 1.05f, "the elastic ease overshoots");
		Assert.True (buttonMost > 0.5f, "the punch swings the button");
		Assert.Equal (Vector3.one, image.localScale);
		Assert.Equal (Vector3.one, button.localScale);
	}

	[Fact]
	public void HeartItemShowsExactlyOneHeart ()
	{
		HearItemScr heart = Place<HearItemScr> (() => {
			GameObject root = Ui ("Heart", null);
			HearItemScr h = Add<HearItemScr> (root);
			h.imgHeartFull = Img ("Full", root.transform, "heart_full");
			h.imgHeartEmpty = Img ("Empty", root.transform, "heart_empty");
			return root;
		});
		// InitMe(true) shows only the full heart and InitMe(false) only the empty one, so exactly
		// one is ever active.
		heart.InitMe (true);
		Assert.True (heart.imgHeartFull.gameObject.activeSelf && !heart.imgHeartEmpty.gameObject.activeSelf);
		heart.InitMe (false);
		Assert.True (!heart.imgHeartFull.gameObject.activeSelf && heart.imgHeartEmpty.gameObject.activeSelf);
	}

	[Fact]
	public void AtlasBundleComesOverHttpAndFromStreamingAssets ()
	{
		// Binding to port 0 lets the OS pick a free port, which is released so HttpListener can
		// take it.
		var probe = new TcpListener (IPAddress.Loopback, 0);
		probe.Start ();
		int port = ((IPEndPoint)probe.LocalEndpoint).Port;
		probe.Stop ();
		var server = new HttpListener ();
		server.Prefixes.Add ("http://127.0.0.1:" + port + "/");
		server.Start ();
		// Serves files from streamingAssetsPath by URL path, or 404 when absent; GetContext throws
		// HttpListenerException once the server stops, which ends this loop.
		Task.Run (() => {
			while (server.IsListening) {
				HttpListenerContext ctx;
				try {
					ctx = server.GetContext ();
				} catch (HttpListenerException) {
					return;
				}
				string file = Path.Combine (Application.streamingAssetsPath, ctx.Request.Url.AbsolutePath.TrimStart ('/'));
				ctx.Response.StatusCode = File.Exists (file) ? 200 : 404;
				if (File.Exists (file))
					ctx.Response.OutputStream.Write (File.ReadAllBytes (file));
				ctx.Response.Close ();
			}
		});
		try {
			LoadAssetBundleAtlas loader = Place<LoadAssetBundleAtlas> (() => {
				GameObject root = Go ("AtlasLoader", null);
				LoadAssetBundleAtlas l = Add<LoadAssetBundleAtlas> (root);
				l.URL = "http://127.0.0.1:" + port + "/AtlasGUI.assetbundle";
				l.refAtlas = Go ("RefAtlas", root.transform);
				Add<RefPrefabManageUI> (l.refAtlas);
				return root;
			});
			Engine.Run (0.1f);
			// After 0.1 s, the loader's reference holds the very instance Resources.Load returns
			// for AtlasUIPrefab.
			Assert.Same (Resources.Load ("AtlasUIPrefab"), loader.refAtlas.GetComponent<RefPrefabManageUI> ().objectReference);
		} finally {
			// Stopping the listener here also ends the serving task, whether or not the asserts
			// passed.
			server.Stop ();
		}
		Assert.Contains ("button", LoadUIAssetBundle.Instance.listSpriteUI ().Select (s => s.name));
		ManageSpriteUI atlas = ((GameObject)Resources.Load ("AtlasUIPrefab")).GetComponent<ManageSpriteUI> ();
		Assert.Equal ("star", atlas.GetSprite ("star").name);
		// An unknown sprite name gives null and logs an Invalid sprite name line.
		Assert.Null (atlas.GetSprite ("no_such_sprite"));
		Assert.Contains ("Invalid sprite name: no_such_sprite", Engine.log);
	}

	[Fact]
	public void InitScreenAsksForTheIntroSceneAfterOneSecond ()
	{
		Place<InitScreenScr> (() => {
			GameObject root = Go ("Init", null);
			Add<InitScreenScr> (root);
			return root;
		});
		// At 0.9 s nothing about IntroScreen is logged; by 1.1 s the load failure line shows the
		// scene was asked for.
		Engine.Run (0.9f);
		Assert.DoesNotContain (Engine.log, l => l.Contains ("IntroScreen"));
		Engine.Run (0.2f);
		Assert.Contains (Engine.log, l => l.Contains ("Scene 'IntroScreen' couldn't be loaded"));
	}
}
