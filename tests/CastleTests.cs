/*
 * Drives the castle reveal of DamselIsleView and DamselManager on a scene built by hand. A canvas
 * root holds the manager and the view, and the view holds a base image, seven piece images each
 * with a CastleChunk, a cover image and an AudioSource. The constructor resets the scene and the
 * managers' static events, sets the private fields by name through Serializer.Set, then activates
 * the root. Tests advance the clock with PlayerLoop and read the results: which pieces are active,
 * their sprite names and materials, the cover and base, and the CloudAnimation clones under the
 * view.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static TestScene;

public class CastleTests
{
	DamselIsleView view;
	DamselManager manager;
	Image cover, castle;
	List<Image> pieces = new List<Image>();
	Material material = new Material { name = "castle" };
	AudioSource audio;

	// The castle scene as the host builds it; the manager wakes with settings.xml's state (started, stage 0).
	public CastleTests()
	{
		PlayerLoop.Reset();
		DamselManager.onStageChange.RemoveAllListeners();
		DamselManager.onStateChange.RemoveAllListeners();
		var root = new GameObject("Canvas");
		// The root stays inactive while the scene is built, so the Awake and OnEnable of the
		// manager and view run only when the root is activated after every field is set.
		root.SetActive(false);
		manager = Add<DamselManager>("DamselManager", root.transform);
		view = Add<DamselIsleView>("DamselIsle", root.transform);
		castle = Piece("base", view.gameObject);
		// Pieces are named piece1 to piece7. Each CastleChunk's BeforeReplace is the sprite the
		// image starts with, and AfterReplace is a separate sprite ending in _after.
		for (int i = 1; i <= 7; i++) pieces.Add(Piece("piece" + i, view.gameObject));
		cover = Add<Image>("Cover", view);
		audio = view.gameObject.AddComponent<AudioSource>();
		Serializer.Set(view, "CastleImage", castle);
		Serializer.Set(view, "castleChunks", pieces.Select(p => p.GetComponent<CastleChunk>()).ToList());
		Serializer.Set(view, "castleCover", cover);
		// Portals are clones of this prefab, and Portals() finds them among the view's children by
		// their clone name.
		Serializer.Set(view, "portalPrefab", Resources.Load<GameObject>("CloudAnimation"));
		Serializer.Set(view, "audioSource", audio);
		Serializer.Set(view, "castleMaterial", material);
		Serializer.Set(manager, "isleView", view);
		root.SetActive(true);
	}

	static Image Piece(string name, GameObject parent)
	{
		Image image = Add<Image>(name, parent.transform);
		image.sprite = new Sprite { name = name + "_before" };
		CastleChunk chunk = image.gameObject.AddComponent<CastleChunk>();
		Serializer.Set(chunk, "BeforeReplace", image.sprite);
		Serializer.Set(chunk, "AfterReplace", new Sprite { name = name + "_after" });
		return image;
	}

	List<RectTransform> Portals()
	{
		// Instantiate appends "(Clone)" to a copy's name, which tells the portals apart from the
		// pieces and cover. They are listed in sibling order.
		return Enumerable.Range(0, view.transform.childCount).Select(i => (RectTransform)view.transform.GetChild(i))
			.Where(t => t.gameObject.name == "CloudAnimation(Clone)").ToList();
	}

	// Each piece's sprite, or - while hidden.
	string Shown() { return string.Join(" ", pieces.Select(p => p.gameObject.activeSelf ? p.sprite.name : "-")); }

	/// <summary>
	/// None means all seven pieces are hidden, and All means every piece shows its after sprite.
	/// </summary>
	const string None = "- - - - - - -", All = "piece1_after piece2_after piece3_after piece4_after piece5_after piece6_after piece7_after";

	[Fact]
	public void InitShowsFinishedPiecesOfAStartedShownEventAndTheCoverOfANotStartedOne()
	{
		// Stage 3 with the castle marked shown must give pieces 1 and 2 in their after sprites,
		// since stage n reveals pieces 1 to n-1.
		manager.SetStage(3);
		manager.CastleWasShown();
		PlayerLoop.Step();
		Assert.False(cover.gameObject.activeSelf);
		Assert.Equal("piece1_after piece2_after - - - - -", Shown());

		// This constructor resets the scene, destroying the first fixture's objects, so only the
		// new fixture is checked from here on.
		var notStarted = new CastleTests();
		notStarted.manager.SetState(new DamselState());
		PlayerLoop.Step();
		Assert.True(notStarted.cover.gameObject.activeSelf);
		Assert.False(notStarted.castle.gameObject.activeSelf);
		Assert.Equal(None, notStarted.Shown());
	}

	[Fact]
	public void StageMovesRevealTheBaseThenPlayThePiecesBetweenWithOnePortalEach()
	{
		PlayerLoop.Step();
		manager.SetStage(1);
		view.AnimateNext();
		PlayerLoop.Run(2f);
		Assert.False(cover.gameObject.activeSelf);
		Assert.True(castle.gameObject.activeSelf);
		Assert.True(manager.ShownCastle());
		// Stage 1 reveals the base with a single portal at (16, 11), scaled 2.
		Assert.Equal(new Vector2(16f, 11f), Portals().Single().anchoredPosition);
		Assert.Equal(new Vector3(2f, 2f, 0f), Portals().Single().localScale);
		PlayerLoop.Run(2f);

		// Stopping the audio first lets the isPlaying checks show whether the piece reveal itself
		// started a sound.
		audio.Stop();
		manager.SetStage(3);
		view.AnimateNext();
		// This is the timeline for stages 1 to 3. At 1.2 s pieces 1 and 2 are shown with their
		// before sprites and the castle material, and no sound plays. By 2.4 s they have switched
		// to after sprites with sound playing. One second later the material is gone.
		PlayerLoop.Run(1.2f);
		Assert.Equal("piece1_before piece2_before - - - - -", Shown());
		Assert.Same(material, pieces[0].material);
		Assert.False(audio.isPlaying);
		PlayerLoop.Run(1.2f);
		Assert.Equal("piece1_after piece2_after - - - - -", Shown());
		Assert.True(audio.isPlaying);
		// Skip(1) leaves out the base's portal from stage 1, so these are the two new portals, at
		// (-32, -14) and (4.5, -4), both at scale 1.
		Assert.Equal(new[] { new Vector2(-32f, -14f), new Vector2(4.5f, -4f) }, Portals().Skip(1).Select(p => p.anchoredPosition));
		Assert.All(Portals().Skip(1), p => Assert.Equal(new Vector3(1f, 1f, 0f), p.localScale));
		PlayerLoop.Run(1f);
		Assert.Null(pieces[0].material);
		Assert.Null(pieces[1].material);
	}

	[Fact]
	public void AJumpFromStageZeroRevealsTheBaseAndThePiecesUpToIt()
	{
		PlayerLoop.Step();
		manager.SetStage(3);
		view.AnimateNext();
		// A jump from 0 to 3 must end, after 4 s, with the base and pieces 1 and 2 revealed and
		// three portals in all.
		PlayerLoop.Run(4f);

		Assert.Equal(3, view.currentStage);
		Assert.False(cover.gameObject.activeSelf);
		Assert.True(castle.gameObject.activeSelf);
		Assert.True(manager.ShownCastle());
		Assert.Equal("piece1_after piece2_after - - - - -", Shown());
		Assert.Equal(3, Portals().Count);
	}

	[Fact]
	public void FinishedAndCompletedSwitchEveryPieceWaitingAndNoneResetThem()
	{
		PlayerLoop.Step();
		// SetStateType acts at once, with no frame run. Finished shows every after sprite, Waiting
		// and None hide them all, and a completed state shows all again.
		manager.SetStateType(DamselStateType.Finished);
		Assert.Equal(All, Shown());
		manager.SetStateType(DamselStateType.Waiting);
		Assert.Equal(None, Shown());
		manager.SetStateType(DamselStateType.Finished);
		manager.SetStateType(DamselStateType.None);
		Assert.Equal(None, Shown());
		manager.SetState(new DamselState { Data = { isCompleted = true } });
		Assert.Equal(All, Shown());
	}

	[Fact]
	public void JustShowSkipsTheAnimation()
	{
		PlayerLoop.Step();
		// After JustShow, a stage move played for 3 s must leave the cover up, clear markedForNew
		// and make no portal.
		view.JustShow();
		manager.SetStage(1);
		view.AnimateNext();
		PlayerLoop.Run(3f);
		Assert.True(cover.gameObject.activeSelf);
		Assert.False(view.markedForNew);
		Assert.Empty(Portals());
	}

	[Fact]
	public void Restart1StepsTheDebugStages()
	{
		PlayerLoop.Step();
		manager.SetStage(1);
		// The first debug step, after 1.2 s, must lift the cover and put the castle material on
		// the base. A second one, a second later, must hide the base, put the material on piece1
		// and add a second portal at (-32, -14).
		view.restart1 = true;
		PlayerLoop.Run(1.2f);
		Assert.False(cover.gameObject.activeSelf);
		Assert.Same(material, castle.material);
		PlayerLoop.Run(1f);
		view.restart1 = true;
		PlayerLoop.Run(2f);
		Assert.False(castle.gameObject.activeSelf);
		Assert.Same(material, pieces[0].material);
		Assert.Equal(new[] { new Vector2(16f, 11f), new Vector2(-32f, -14f) }, Portals().Select(p => p.anchoredPosition));
	}

	[Fact]
	public void ADebugStepRightAfterInitMakesOnePortal()
	{
		PlayerLoop.Step();
		// A debug step right after the first frame, with no stage set, must still give exactly the
		// base's portal.
		view.restart1 = true;
		PlayerLoop.Run(2f);
		Assert.Equal(new Vector2(16f, 11f), Portals().Single().anchoredPosition);
	}

	[Fact]
	public void AMissingCloudAnimationMakesNoPortal()
	{
		string folder = Resources.Folder;
		// The folder is swapped for a new empty temporary one and the cache is dropped before any
		// frame runs. The finally block restores both, so later tests load from the real folder
		// again.
		Resources.Folder = Directory.CreateTempSubdirectory().FullName;
		Resources.UnloadUnusedAssets();
		try
		{
			PlayerLoop.Step();
			manager.SetStage(1);
			view.AnimateNext();
			PlayerLoop.Run(3f);
			Assert.False(cover.gameObject.activeSelf);
			Assert.Empty(Portals());
		}
		finally
		{
			Resources.Folder = folder;
			Resources.UnloadUnusedAssets();
		}
	}
}
