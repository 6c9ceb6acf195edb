/*
 * Exercises the pirate-cove grind challenge: a seeded tree of story branches built from templates
 * and shown one page at a time through a cove story's writer, with retries, costs, saving and
 * loading. The constructor resets the player loop, removes choice listeners and reloads data, so
 * each test starts from a fresh cove. Tree reads the private tree field by reflection, All
 * flattens it parent first, and Shape turns it into node XML plus correctness flags, so two trees
 * match only when structure, text and correct leaves all agree. Pick and PickOpen invoke a
 * choice's own handler, as a click would.
 */
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Xml;
using DriftwoodIsland;
using DriftwoodIsland.Data;
using DriftwoodIsland.Logic;
using TMPro;
using UnityEngine;
using Xunit;

public class GrindTests
{
	readonly Location cove;

	public GrindTests()
	{
		PlayerLoop.Reset();
		StoryManager.onChoice.RemoveAllListeners();
		Collection.Load();
		cove = Collection.GetObject<Location>("location_pirate_cove");
	}

	/// <summary>
	/// Loads instead of creating, so the tree depends only on the seed; three tries matches the
	/// manager set up in Pirates.
	/// </summary>
	GrindChallenge Loaded(int seed)
	{
		GrindChallenge grind = new GrindChallenge(cove);
		grind.Load(new GrindPartData { seed = seed, numberOfTries = 3, position = -1 });
		return grind;
	}

	/// <summary>
	/// First throws when no cove story has a writer yet, so these helpers only work after a story
	/// was triggered or a grind started.
	/// </summary>
	StoryWriter Writer { get { return cove.Stories.First((s) => s.Writer != null).Writer; } }

	StoryPage Page { get { return Writer.Page; } }

	void Pick(int index) { Page.Choices[index].handler.Choose(Page.Choices[index]); }

	/// <summary>
	/// FindIndex gives the first choice not flagged Disabled.
	/// </summary>
	void PickOpen() { Pick(Page.Choices.FindIndex((c) => !c.HasFlag(ChoiceType.Disabled))); }

	static GrindBranch Tree(GrindChallenge grind) { return (GrindBranch)typeof(GrindChallenge).GetField("tree", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(grind); }

	/// <summary>
	/// A null children list marks a leaf and is read as empty, which ends the recursion.
	/// </summary>
	static IEnumerable<GrindBranch> All(GrindBranch b) { return new[] { b }.Concat((b.children ?? new List<GrindBranch>()).SelectMany(All)); }

	string Shape(int seed) { return Shape(Loaded(seed)); }

	static string Shape(GrindChallenge grind) { return string.Join("|", All(Tree(grind)).Select((b) => b.node.OuterXml + b.isCorrect)); }

	[Fact]
	public void SameSeedBuildsTheSameTreeAndCorrectLeaves()
	{
		Assert.Equal(Shape(7), Shape(7));
		Assert.NotEqual(Shape(7), Shape(8));
		GrindChallenge created = new GrindChallenge(cove);
		// With the template list cut to its first entry, Create with seed 7 must match Loaded(7),
		// so creating and loading build the same tree from one seed.
		created.templateIds.RemoveRange(1, 2);
		created.Create(0, 3, 7);
		Assert.Equal(Shape(7), Shape(created));
		// The curve's share (about 0.93 of 5 leaves) sets the count, within the tier target and one wrong ending.
		List<GrindBranch> leaves = All(Tree(Loaded(7))).Where((b) => b.children == null).ToList();
		Assert.Equal((5, 4), (leaves.Count, leaves.Count((l) => l.isCorrect)));
		// Each leaf's correctness flag agrees with whether its XML carries id="correct".
		Assert.All(leaves, (l) => Assert.Equal(l.isCorrect, l.node.OuterXml.Contains("id=\"correct\"")));
	}

	[Fact]
	public void ChildChoicesWithAnAdAreLeftOffThePageButStayInTheTree()
	{
		Recipe coin = Collection.CookBook.Recipes["template_pirate_grind_coin"];
		// A copy of the coin template puts an <ad /> tag before each choice title, so every choice
		// in it carries an ad.
		Collection.CookBook.Recipes["template_ad"] = new Recipe { Id = "template_ad", Group = "template", Content = coin.Content.Replace("<choice><title", "<choice><ad /><title") };
		GrindChallenge grind = new GrindChallenge(cove);
		grind.templateIds[0] = "template_ad";
		grind.Load(new GrindPartData { seed = 3, numberOfTries = 3, position = -1 });
		// The visited count is read before the story is shown; choices left off the page must not
		// add entries.
		int nodes = grind.Save().visited.Count;

		grind.TriggerStory(cove, null);

		Assert.Empty(Page.Choices);
		Assert.Equal(nodes, grind.Save().visited.Count);
	}

	[Fact]
	public void MatureFillsListsIntoLocalizedTexts()
	{
		Loaded(3).TriggerStory(cove, null);

		// Placeholders in the intro and choice titles are filled with names and places; the
		// patterns accept any fill, and exactly two distinct choice titles are expected.
		Assert.Matches("^(Pete|Anne) shows you a torn map. Where do you search\\?$", Page.Blocks.Single().text);
		Assert.All(Page.Choices, (c) => Assert.Matches("^Search the (cave|palms|wreck)$", c.look.Text));
		Assert.Equal(2, Page.Choices.Select((c) => c.look.Text).Distinct().Count());
	}

	[Fact]
	public void RetryReturnsToTheRootAndTheVisitedChildIsDisabled()
	{
		GrindChallenge grind = Loaded(4);
		grind.TriggerStory(cove, null);
		List<GrindBranch> places = Tree(grind).children;
		// Picks a first-level branch that has a wrong leaf, and that leaf's index, so the path
		// below ends in failure whatever tree the seed builds.
		int a = places.FindIndex((c) => c.children.Any((l) => !l.isCorrect));
		int b = places[a].children.FindIndex((l) => !l.isCorrect);
		Pick(a);
		Pick(b);

		Assert.Equal(new[] { "Try again", "Rest" }, Page.Choices.Select((c) => c.look.Text));
		// The first retry is free: its cost node is removed.
		Assert.Null(Page.Choices[0].cost);
		Pick(0);
		Assert.Contains("torn map", Page.Blocks[0].text);
		// One retry is counted and the root page with the torn map is shown again.
		Assert.Equal(1, grind._data.retryCount);
		Pick(a);
		// Back in the same branch, only the wrong leaf taken before is disabled.
		Assert.Equal(new[] { b }, Enumerable.Range(0, Page.Choices.Count).Where((i) => Page.Choices[i].HasFlag(ChoiceType.Disabled)));
	}

	[Fact]
	public void RetriesChangeCosts()
	{
		GrindChallenge grind = Loaded(1);
		XmlNode cost = Collection.Factory.CreateXmlDocument("<choice><title>Try again</title><cost><itemModifier id=\"resource_gem\" current=\"-10\"/></cost></choice>").DocumentElement;
		XmlNode ad = Collection.Factory.CreateXmlDocument("<choice><ad/></choice>").DocumentElement;
		XmlNode free = cost.CloneNode(true);

		// With no retries, an ad choice is left alone (false) and a paid retry loses its cost.
		// After two retries the ad choice is accepted and the cost stays at -10.0; after three it
		// becomes -40.0.
		Assert.False(grind.ModifyChoice(ad));
		Assert.True(grind.ModifyChoice(free));
		Assert.Null(free.SelectSingleNode("cost"));
		grind._data.retryCount = 2;
		Assert.True(grind.ModifyChoice(ad));
		Assert.True(grind.ModifyChoice(cost));
		Assert.Equal("-10.0", cost.SelectSingleNode("cost/itemModifier/@current").Value);
		// Picking a paid retry lowers the gems that the shop shows.
		Game.ShopView = TestScene.Add<ShopView>("Shop");
		TestScene.Add<ShopManager>("ShopManager");
		TextMeshProUGUI gems = TestScene.Add<TextMeshProUGUI>("Gems");
		Serializer.Set(Game.ShopView, "gemsText", gems);
		Serializer.Set(Game.ShopView, "cardsText", TestScene.Add<TextMeshProUGUI>("Cards"));
		// Starting from 100 gems, the -10 retry leaves 90 and the -40 retry leaves 50, read from
		// the shop's gem text.
		Collection.GetObject<Resource>("resource_gem").Amount.RawCurrent = 100;
		ChoiceHandler handler = new ChoiceHandler();
		handler.Choose(handler.Create(null, cost, cove));
		Assert.Equal("90 gems", gems.text);
		grind._data.retryCount = 3;
		grind.ModifyChoice(cost);
		Assert.Equal("-40.0", cost.SelectSingleNode("cost/itemModifier/@current").Value);
		handler.Choose(handler.Create(null, cost, cove));
		Assert.Equal("50 gems", gems.text);
	}

	[Fact]
	public void NodePositionIsSavedLeafFirstAndLoadedFromTheEnd()
	{
		GrindChallenge grind = Loaded(1);
		XmlDocument doc = Collection.Factory.CreateXmlDocument("<choice><story><description/><story><b/></story></story></choice>");
		GrindBranch branch = new GrindBranch { node = doc.DocumentElement };
		XmlNode inner = doc.SelectSingleNode("//story/story");
		List<int> position = new List<int> { 1, 0 };

		// Saving lists child indexes from the node upward, leaf first, and the outer story itself
		// gives an empty list. Loading {1, 0} takes 0 then 1 from the end, walking from the choice
		// into its first child and then that child's second child, the inner story, and empties
		// the list; an empty list gives the branch node.
		Assert.Equal(new[] { 0, 1 }, grind.SaveNodePosition(branch, inner.FirstChild));
		Assert.Empty(grind.SaveNodePosition(branch, inner.ParentNode));
		Assert.Same(inner, grind.LoadNodePosition(branch, position));
		Assert.Empty(position);
		Assert.Same(branch.node, grind.LoadNodePosition(branch, position));
	}

	PirateManager Pirates(PirateData data)
	{
		GameObject go = new GameObject("Pirates");
		// The object stays inactive while the serialized fields and data are set, so the manager's
		// startup sees them when it is activated; StartGrind then begins the challenge.
		go.SetActive(false);
		PirateManager pirates = go.AddComponent<PirateManager>();
		Serializer.Set(pirates, "location", "location_pirate_cove");
		Serializer.Set(pirates, "numberOfTries", 3);
		pirates.data = data;
		go.SetActive(true);
		pirates.StartGrind();
		return pirates;
	}

	[Fact]
	public void SavedProgressLoadsAndContinuesWhereItWas()
	{
		GrindChallenge grind = Loaded(5);
		grind.TriggerStory(cove, null);
		Pick(0);
		Pick(0);
		Pick(Page.Choices.Count - 1);
		grind.Save();
		Writer.onRequestContent.Invoke();
		Pick(1);
		GrindPartData saved = grind.Save();
		// Copied so the check below can show that loading the saved data into a new manager leaves
		// its visited list as it was.
		List<int> visited = saved.visited.ToList();
		string text = Page.Blocks[0].text;

		Pirates(new PirateData { grind = saved });

		Assert.Equal(1, visited.Sum());
		Assert.Equal(1, saved.position);
		// The restored manager shows the same first text block, so position and visited marks were
		// carried over.
		Assert.Equal(text, Page.Blocks[0].text);
		Assert.Equal(visited, saved.visited);
	}

	[Fact]
	public void EnoughCorrectEndingsPlaceTheEndingStoryWhoseChoiceCompletes()
	{
		PirateManager pirates = Pirates(new PirateData());
		int found = 0;

		// At most six runs, stopping once the ending story exists. Each run takes open choices
		// down to a leaf; a correct leaf offers "Take it" and its text counts the finds so far, "0
		// of 3", then "1 of 3", and so on.
		for (int leaf = 0; leaf < 6 && Collection.GetStory("story_pirate_grind_ending") == null; leaf++)
		{
			Writer.onRequestContent.Invoke();
			PickOpen();
			PickOpen();
			if (Page.Choices[0].look.Text == "Take it")
			{
				Assert.Contains(found++ + " of 3", Page.Blocks[0].text);
			}
			// The last choice ends the run.
			Pick(Page.Choices.Count - 1);
		}
		Story ending = cove.Stories.Last();
		// The ending story is read with a fresh writer and handler, and choosing its first choice
		// moves the challenge index from 0 to 1.
		StoryPage page = StoryPart.Interpret(Collection.Factory.CreateXmlDocument(ending.Content).DocumentElement, new StoryWriter(), new ChoiceHandler(), cove);
		page.Choices[0].handler.Choose(page.Choices[0]);

		Assert.Equal(3, found);
		Assert.Equal("story_pirate_grind_ending", ending.Id);
		Assert.Equal(1, pirates.data.challengeIndex);
	}
}
