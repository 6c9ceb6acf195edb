/*
 * Runs a branching grind challenge. A recipe's XML template is expanded into a random tree of
 * GrindBranch nodes. Some leaves get the correct story and the rest the wrong one, and the player
 * walks the tree through StoryWriter pages. All build randomness comes from a System.Random seeded
 * with _data.seed, so Load replays the same draws for the same data, and Save stores visited flags
 * and the position as indices into GetNodes order. Choices return through OnStoryChoice, which
 * calls Select to show the next page; at an end, Select marks the branch visited and checks
 * whether enough correct branches were reached to create the ending story.
 */
using System.Collections.Generic;
using System.Xml;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;
using DriftwoodIsland;
using DriftwoodIsland.Data;
using DriftwoodIsland.Logic;
using Random = System.Random;

public class GrindChallenge
{

	/// <summary>
	/// Key passed to StoryChoice.GetMeta to read a choice's grind metadata, whose id field selects
	/// correct, wrong, retry or complete handling.
	/// </summary>
	private const string GRIND_META = "grind";

	/// <summary>
	/// Sent as the first argument of every onComplete invocation.
	/// </summary>
	private ChallengeType challengeType;

	private XmlDocument outputDoc;

	private XmlDocument templateDoc;

	private List<List<XmlNode>> chunks;

	/// <summary>
	/// One StoryWriter is reused across runs: Create ends any story it still has open before
	/// rebuilding, and Mature uses it to render the text picked for each template list.
	/// </summary>
	private StoryWriter writer;

	/// <summary>
	/// Builds the StoryChoice objects for each page; the constructor routes its onChoice event to
	/// OnStoryChoice.
	/// </summary>
	private ChoiceHandler choiceHandler;

	private Location origin;

	/// <summary>
	/// Invoked with false when a run ends at a leaf without retry, and with true when a choice
	/// carries the grind meta id complete.
	/// </summary>
	public PirateEvent onComplete = new PirateEvent();

	/// <summary>
	/// Number of correct, visited branches needed to win per tier. Build also uses it as the
	/// minimum count of correct leaves, and Select shows it as {maxcoins}. Callers pass _data.tier
	/// + 1, so a stored tier of 0 maps to TIER_1 (3).
	/// </summary>
	public enum TargetNum
	{
		TIER_1 = 3,
		TIER_2 = 4,
		TIER_3 = 5
	}

	/// <summary>
	/// Recipe ids of the possible templates. Create stores a random index into this list in
	/// _data.template, and Destroy clears stories for every id here.
	/// </summary>
	[SerializeField]
	public List<string> templateIds = new List<string>(new string[] {
		"template_pirate_grind_coin",
		"template_pirate_grind_scurvy",
		"template_pirate_grind_shark",
	});

	public GrindPartData _data;

	/// <summary>
	/// Recreated from _data.seed on each Load, so the leaf shuffle, child counts and list picks in
	/// Build replay the same sequence for the same save.
	/// </summary>
	private Random random;

	private bool _isComplete;

	private string templateId;

	/// <summary>
	/// Root branch, built from the first child of the template's branches element. It never appears
	/// in GetNodes, so a position of -1 stands for it.
	/// </summary>
	private GrindBranch tree;

	/// <summary>
	/// Branch whose page is on screen. Select compares against it to tell a step inside the same
	/// branch from a move to a new one.
	/// </summary>
	private GrindBranch current;

	/// <summary>
	/// Running counter reset by Build and stamped on each branch in creation order.
	/// </summary>
	private int index;

	/// <summary>
	/// Wires both choice sources: choices from this challenge's own handler and choices
	/// StoryManager reports for any story.
	/// </summary>
	public GrindChallenge(Location origin)
	{
		this.origin = origin;
		this.writer = new StoryWriter();
		choiceHandler = new ChoiceHandler();
		choiceHandler.onChoice.AddListener(OnStoryChoice);
		StoryManager.onChoice.AddListener(OnStoryEndChoice);
	}

	/// <summary>
	/// Starts a fresh run. Any open story is closed, and a new GrindPartData gets a seed (random
	/// when seed is negative), the tier, the try count and a random template index, with position
	/// -1 meaning the root. Load then builds the tree from it.
	/// </summary>
	public void Create(int tier, int numberOfTries, int seed = -1)
	{
		if (writer.IsStarted)
		{
			writer.EndStory();
		}

		_data = new GrindPartData();

		if (seed < 0)
		{
			// The int overload of Range excludes the upper bound, so the seed is at least 0 and
			// below int.MaxValue - 1.
			_data.seed = UnityEngine.Random.Range(0, int.MaxValue - 1);
		}
		else
		{
			_data.seed = seed;
		}
		_data.numberOfTries = numberOfTries;
		_data.tier = tier;

		_data.template = UnityEngine.Random.Range(0, templateIds.Count);
		_data.position = -1;
		_data.nodePosition = new List<int>();
		// A null visited list makes Load apply no flags, since it cannot match the node count.
		_data.visited = null;
		_data.retryCount = 0;
		_data.initiated = false;

		Load(_data);
	}

	public void Destroy()
	{
		foreach (string templateId in templateIds)
		{
			StoryManager.DestroyStory(templateId);
			Collection.RemoveStory(templateId);
			origin.RemoveStory(templateId);
		}
	}

	/// <summary>
	/// Rebuilds the tree from the saved seed and template, then restores visited flags and the
	/// current branch; a null argument leaves everything as it was.
	/// </summary>
	public void Load(GrindPartData data)
	{
		if (data == null)
		{
			return;
		}

		_data = data;

		// Must be seeded before Build so the tree draws come out the same each time.
		random = new Random(_data.seed);
		templateId = templateIds[_data.template];
		Build(templateId, _data.numberOfTries, _data.tier);

		List<GrindBranch> nodes = GetNodes(tree);
		// Saved flags only apply when their count matches the rebuilt node list; otherwise they
		// are replaced by an empty list and the loop below applies nothing.
		if (_data.visited == null || _data.visited.Count != nodes.Count)
		{
			_data.visited = new List<int>();
			for (int i = 0; i < _data.visited.Count; i++)
			{
				if (nodes.Count == _data.visited.Count)
				{
					_data.visited.Add(nodes[i].isVisited ? 1 : 0);
				}
			}
		}
		// Flag i belongs to GetNodes(tree)[i], the same order Save writes in.
		for (int i = 0; i < _data.visited.Count; i++)
		{
			if (nodes.Count == _data.visited.Count)
			{
				nodes[i].isVisited = _data.visited[i] > 0;
			}
		}
		current = LoadPosition(_data.position, tree);
	}

	/// <summary>
	/// Maps the saved index in _data.position back to a branch. A negative value means the root;
	/// otherwise it indexes GetNodes(tree).
	/// </summary>
	public GrindBranch LoadPosition(int position, GrindBranch tree)
	{
		List<GrindBranch> nodes = GetNodes(tree);
		return (_data.position < 0) ? tree : nodes[_data.position];
	}

	/// <summary>
	/// Inverse of LoadPosition: null gives -1, and the root also gives -1 because IndexOf does not
	/// find it in GetNodes.
	/// </summary>
	public int SavePosition(GrindBranch current, GrindBranch tree)
	{
		List<GrindBranch> nodes = GetNodes(tree);
		return current != null ? nodes.IndexOf(current) : -1;
	}

	/// <summary>
	/// Records the path from currentNode up toward the branch's XML node as child indices, deepest
	/// first; a node whose parent is the branch node adds no entry. Null inputs, or a currentNode
	/// that is the branch node itself, give an empty list.
	/// </summary>
	public List<int> SaveNodePosition(GrindBranch currentBranch, XmlNode currentNode)
	{
		List<int> nodePosition = new List<int>();
		if (currentBranch == null || currentNode == null)
		{
			return nodePosition;
		}
		for (XmlNode node = currentNode; node != currentBranch.node; node = node.ParentNode)
		{
			if (node.ParentNode != currentBranch.node)
			{
				List<XmlNode> children = node.ParentNode.ChildNodes.Cast<XmlNode>().ToList();
				int index = children.IndexOf(node);
				nodePosition.Add(index);
			}
		}
		return nodePosition;
	}

	/// <summary>
	/// Walks down from the branch's XML node, taking indices from the end of the list, which
	/// reverses the order SaveNodePosition wrote them. For example, [1, 0] takes child 0, then that
	/// node's child 1. The list passed in is emptied as it is consumed, and a null or empty list
	/// returns the branch node itself.
	/// </summary>
	public XmlNode LoadNodePosition(GrindBranch currentBranch, List<int> nodePosition)
	{
		XmlNode current = null;

		if (nodePosition == null || nodePosition.Count == 0)
		{
			return currentBranch.node;
		}

		current = currentBranch.node;

		while (nodePosition.Count > 0)
		{
			int index = nodePosition[nodePosition.Count - 1];
			nodePosition.RemoveAt(nodePosition.Count - 1);
			current = current.ChildNodes.Item(index);
		}
		return current;
	}

	/// <summary>
	/// Returns null before any tree exists. Otherwise it rewrites visited as 1 or 0 per branch in
	/// GetNodes order and returns the same _data instance, not a copy.
	/// </summary>
	public GrindPartData Save()
	{
		if (tree == null)
		{
			return null;
		}
		List<GrindBranch> nodes = GetNodes(tree);
		_data.visited = new List<int>();
		foreach (GrindBranch node in nodes)
		{
			_data.visited.Add(node.isVisited ? 1 : 0);
		}
		return _data;
	}

	/// <summary>
	/// Tiers outside 1 to 3 fall back to TIER_1.
	/// </summary>
	private TargetNum GetTargetNumByTier(int tier)
	{
		switch (tier)
		{
			case 1:
				return TargetNum.TIER_1;
			case 2:
				return TargetNum.TIER_2;
			case 3:
				return TargetNum.TIER_3;
		}
		return TargetNum.TIER_1;
	}

	/// <summary>
	/// A and B are the coefficients of the curve in Build, NN = (N / A)^(1 / B); unknown tiers fall
	/// back to the tier 1 values.
	/// </summary>
	private float GetA(int tier)
	{
		switch (tier)
		{
			case 1:
				return 2.8005548f;
			case 2:
				return 3.7950995f;
			case 3:
				return 4.825177f;
		}
		return 2.8005548f;
	}

	/// <summary>
	/// Same tier mapping and fallback as GetA.
	/// </summary>
	private float GetB(int tier)
	{
		switch (tier)
		{
			case 1:
				return -0.97061443f;
			case 2:
				return -0.9739398f;
			case 3:
				return -0.9773498f;
		}
		return -0.97061443f;
	}

	/// <summary>
	/// Expands the recipe with id templateId into the branch tree and decides which leaves are
	/// correct; a missing recipe returns early and leaves tree as it was. Each leaf's XML then gets
	/// a clone of the template's correct or wrong story.
	/// </summary>
	private void Build(string templateId, int N, int tier)
	{
		DriftwoodIsland.Data.Recipe data;
		Collection.CookBook.Recipes.TryGetValue(templateId, out data);
		if (data == null)
		{
			return;
		}
		XmlNode doc = Collection.Factory.CreateXmlDocument(data.Content);
		// These are cloned per leaf below, so one template element can be attached to many leaves.
		XmlNode correctTemplate = doc.SelectSingleNode("//correct/story");
		XmlNode wrongTemplate = doc.SelectSingleNode("//wrong/story");

		// Reset before the recursive build so branch indices restart at 0 on each rebuild.
		index = 0;
		tree = Build(random, doc);
		List<GrindBranch> leafs = GetLeafs(tree);
		// OrderBy evaluates one seeded random boolean per leaf and is stable, so leaves drawing
		// false move ahead of those drawing true, keeping their relative order within each group.
		leafs = leafs.OrderBy(x => random.Next(0, 100) < 50).ToList();

		float A = GetA(tier + 1);
		float B = GetB(tier + 1);
		// Example for stored tier 0 (A 2.8005548, B -0.97061443) with N 10: N / A is about 3.571,
		// and raising it to 1 / B (about -1.0303) gives about 0.27. Because B is negative, more
		// tries give a smaller share.
		float NN = Mathf.Pow(N / A, 1f / B);
		// NN is the share of leaves that are correct.
		int correctCount = (int)(NN * leafs.Count);
		// With 20 leaves that share gives 5. The clamp keeps at least the tier target (3 here) and
		// at most leafs.Count - 1, so one leaf stays wrong whenever that bound is not below the
		// target.
		correctCount = Mathf.Clamp(correctCount, (int)GetTargetNumByTier(tier + 1), leafs.Count - 1);

		for (int i = 0; i < leafs.Count; i++)
		{
			// The first correctCount leaves in shuffled order are correct.
			leafs[i].isCorrect = (i < correctCount);
			if (leafs[i].isCorrect)
			{
				leafs[i].node.AppendChild(correctTemplate.CloneNode(true));
			}
			else
			{
				leafs[i].node.AppendChild(wrongTemplate.CloneNode(true));
			}
		}
	}

	/// <summary>
	/// Recursive worker. The call without a parent sets maxDepth to the number of level elements
	/// under branches and builds the root, and depth 0 fills the root from the first level. Each
	/// depth d from 1 to maxDepth - 1 gives the branch children filled from level d. A branch
	/// created at depth maxDepth gets no children and stays a leaf.
	/// </summary>
	private GrindBranch Build(Random random, XmlNode doc, int depth = 0, int maxDepth = 4, GrindBranch parent = null)
	{

		// A path starting with // searches from the document root, so the same branches element is
		// found at every depth.
		XmlNode rootNode = doc.SelectSingleNode("//branches");

		// Initial state
		if (parent == null)
		{
			maxDepth = rootNode.ChildNodes.Count;
			parent = Build(random, doc, 0, maxDepth, new GrindBranch());
		}
		else
		{
			if (depth == 0)
			{
				XmlNode node = rootNode.ChildNodes.Item(depth);
				parent.index = index;
				index++;
				parent.node = Mature(random, node);
				parent.depth = depth;
				parent = Build(random, doc, depth + 1, maxDepth, parent);
			}
			else if (depth > 0 && depth < maxDepth)
			{
				parent.children = new List<GrindBranch>();

				XmlNode node = rootNode.ChildNodes.Item(depth);
				int availableNodes = AvailableNodes(node);
				int maxChildren = Mathf.Min(4, availableNodes);
				int minChildren = Mathf.Min(2, availableNodes);
				// The upper bound is exclusive. With 4 or more options left this yields 2 or 3
				// children, and with 3 left exactly 2. With fewer, it yields exactly that many,
				// since Next returns the lower bound when both bounds are equal.
				int numChildren = random.Next(minChildren, maxChildren);
				for (int i = 0; i < numChildren; i++)
				{
					GrindBranch child = new GrindBranch();
					child.parent = parent;
					child.index = index;
					index++;
					// Each child consumes one option from the level's keyed list in Mature, so
					// siblings get different texts.
					child.node = Mature(random, node);
					child.depth = depth + 1;
					child = Build(random, doc, depth + 1, maxDepth, child);
					parent.children.Add(child);
				}
			}
		}
		return parent;
	}

	/// <summary>
	/// Every branch below the given one, excluding itself: the direct children first, then each
	/// child's full subtree. Save, Load and the position helpers all depend on this order, so
	/// changing it invalidates stored indices.
	/// </summary>
	private List<GrindBranch> GetNodes(GrindBranch branch)
	{
		List<GrindBranch> nodes = new List<GrindBranch>();
		if (branch.children == null)
		{
			return nodes;
		}
		nodes.AddRange(branch.children);
		foreach (GrindBranch child in branch.children)
		{
			nodes.AddRange(GetNodes(child));
		}
		return nodes;
	}

	/// <summary>
	/// Depth-first list of branches without children; a childless branch returns itself.
	/// </summary>
	private List<GrindBranch> GetLeafs(GrindBranch branch)
	{
		List<GrindBranch> nodes = new List<GrindBranch>();
		if (branch.children == null || branch.children.Count == 0)
		{
			nodes.Add(branch);
		}
		else
		{
			foreach (GrindBranch child in branch.children)
			{
				nodes.AddRange(GetLeafs(child));
			}
		}
		return nodes;
	}

	/// <summary>
	/// Counts the options in the first list carrying a key attribute. Mature removes picked options
	/// from keyed lists, so this count shrinks as the level is used.
	/// </summary>
	private int AvailableNodes(XmlNode node)
	{
		XmlNode list = node.SelectSingleNode(".//list[@key]");
		return list.ChildNodes.Count;
	}

	/// <summary>
	/// Fills one branch from a level element. Each list picks one random child, which the writer
	/// renders to text, stored under the list's id. The first story or choice is then cloned, and
	/// every {id} token in its description, title and subtitle elements is replaced. Removing a
	/// picked option edits the level element itself, so later calls on the same level cannot pick
	/// it again. Duplicate list ids make Dictionary.Add throw.
	/// </summary>
	private XmlNode Mature(Random random, XmlNode node)
	{
		XmlNodeList lists = node.SelectNodes(".//list");
		Dictionary<string, string> replaceWithMap = new Dictionary<string, string>();
		// For each story part
		foreach (XmlNode ln in lists)
		{
			// list may has multiline valueXML, so we need to find inner story and text
			XmlNode keyAttribute = ln.Attributes.GetNamedItem("key");
			string id = ln.Attributes.GetNamedItem("id").Value;

			int op = random.Next(0, ln.ChildNodes.Count);
			StoryBlock description = writer.CreateDescription(ln.ChildNodes.Item(op));

			// Remove key value/valueXML! It will not be removed by interpreter and will generate unnecessary/incorrect story parts!
			if (keyAttribute != null && !string.IsNullOrEmpty(keyAttribute.Value))
			{
				ln.RemoveChild(ln.ChildNodes.Item(op));
			}

			replaceWithMap.Add(id, description.text);
		}

		// Capture all story parts where we can make text replacements
		XmlNode clone = node.SelectSingleNode(".//story | .//choice");
		// Cloning keeps the level element free of replacements, so other branches built from it
		// start from the same tokens.
		clone = clone.CloneNode(true);

		XmlNodeList texts = clone.SelectNodes(".//description | .//title | .//subtitle");
		foreach (XmlNode text in texts)
		{
			foreach (KeyValuePair<string, string> entry in replaceWithMap)
			{
				string replaceKey = "{" + entry.Key + "}";

				// We have to read localization from xml string.
				int resId;
				string resText;
				if (text != null && text.Attributes["i18n"] != null)
				{
					int.TryParse(text.Attributes["i18n"].Value, out resId);
					resText = Localization.Get(resId);
					// We need to remove attributes, otherwise Interpreter will always exchange
					// i18n with Localization.Get(resId). We cannot have Interpreter working
					// in a mixed mode where it Localization.Get(resId) is only on certain conditions
					text.Attributes.RemoveAll();
				}
				else
				{
					// After the first map entry strips the attributes, later entries land here and
					// read InnerText, which already holds the localized, partly replaced text.
					resText = text.InnerText;
				}
				text.InnerText = resText.Replace(replaceKey, entry.Value);
			}
		}
		return clone;
	}

	/// <summary>
	/// Starts or restarts the challenge story at the saved branch. The story is recreated under the
	/// chosen template id, the retry count resets to 0, and the run is marked initiated. For a
	/// branch other than the root, the last story element found is passed to Select as the node to
	/// show.
	/// </summary>
	public void TriggerStory(Location origin, List<Person> people)
	{
		GrindBranch branch = LoadPosition(_data.position, tree);
		XmlNode node = branch.node.SelectSingleNode("(//story)[last()]");

		// The inital story may be triggered too early in the game state and needs the save file
		writer.onRequestContent.RemoveListener(OnRequestContent);
		// Removing before adding keeps a single OnRequestContent listener however often this runs.
		writer.onRequestContent.AddListener(OnRequestContent);

		// We trigger this from the main story and only once after initiation
		StoryManager.DestroyStory(templateIds[_data.template]);
		StoryManager.CreateStory(templateIds[_data.template], writer, origin, null, 0.5f, false);

		current = null;
		_data.retryCount = 0;
		_data.initiated = true;
		Select(branch, (branch != tree ? node : null));
	}

	/// <summary>
	/// Runs when the writer asks for content. It reloads the tree from _data and, only once the run
	/// is initiated, triggers the story again at the saved position.
	/// </summary>
	private void OnRequestContent()
	{
		Load(_data);
		if (!_data.initiated)
		{
			return;
		}
		TriggerStory(origin, null);
	}

	/// <summary>
	/// Resumes a saved run. It does nothing before a tree exists, before initiation, or when the
	/// saved position is the root. Destroy removes the stories for every template id before the
	/// current one is created again, and StartStory runs before Select builds the first page.
	/// </summary>
	public void Continue()
	{
		if (tree == null)
		{
			return;
		}
		// Should already be lodaed
		if (_data == null)
		{
			return;
		}
		if (!_data.initiated)
		{
			return;
		}
		if (_data.position < 0)
		{
			return;
		}

		GrindBranch branch = LoadPosition(_data.position, tree);
		XmlNode node = branch.node.SelectSingleNode("(//story)[last()]");

		// The inital story may be triggered too early in the game state and needs the save file
		writer.onRequestContent.RemoveListener(OnRequestContent);
		writer.onRequestContent.AddListener(OnRequestContent);

		// We trigger this from the main story and only once after initiation
		// NOTE: We need to have advanced the story to the last part, including the
		//       start story part in the save file in order to use this sequence.
		Destroy();

		StoryManager.CreateStory(templateIds[_data.template], writer, origin, null, 0.5f, false);

		current = null;
		if (branch != tree)
		{
			writer.StartStory();
			Select(branch, node);
		}
		else
		{
			writer.StartStory();
			Select(branch);
		}
	}

	/// <summary>
	/// A win needs the count of correct, visited branches to reach the tier target; for example,
	/// stored tier 1 needs 4.
	/// </summary>
	private bool CalculateWin()
	{
		return CalculateVisited() >= (int)GetTargetNumByTier(_data.tier + 1);
	}

	private int CalculateVisited()
	{
		int count = 0;
		List<GrindBranch> nodes = GetNodes(tree);
		foreach (GrindBranch node in nodes)
		{
			if (node.isCorrect && node.isVisited)
			{
				count++;
			}
		}
		return count;
	}

	/// <summary>
	/// Marks the parent visited once all its children are, then repeats upward; the first parent
	/// with an unvisited child stops the climb.
	/// </summary>
	private void PropagateVisited(GrindBranch branch)
	{
		if (branch.parent == null)
		{
			return;
		}

		GrindBranch parent = branch.parent;
		bool visited = true;
		foreach (GrindBranch child in parent.children)
		{
			visited &= child.isVisited;
		}
		parent.isVisited = visited;
		if (parent.isVisited)
		{
			PropagateVisited(parent);
		}
	}

	private void Visit(GrindBranch branch)
	{
		branch.isVisited = true;
		PropagateVisited(branch);
	}

	/// <summary>
	/// Central step for showing pages. With isEnd it marks the branch visited and then either
	/// closes the run or, for a retry, returns to the root. Otherwise it interprets the branch's
	/// XML, or the given node inside it, into a page, replaces the coin tokens and attaches
	/// choices. These are the story's own choice elements when it has any, or else one choice per
	/// child branch.
	/// </summary>
	private void Select(GrindBranch branch, XmlNode node = null, bool isEnd = false, bool isRetry = false)
	{
		if (isEnd)
		{
			Visit(branch);

			if (!isRetry)
			{
				// Get the handle on the writer to finish up and save current state
				writer.EndStory();
				// Clearing current first makes SavePosition store -1 and the node path empty, so a
				// resume starts from the root.
				current = null;
				_data.position = SavePosition(current, tree);
				_data.nodePosition = SaveNodePosition(current, null);
				// Fires with false for every finished run, won or not, before the win check.
				onComplete.Invoke(challengeType, false);

				if (CalculateWin())
				{
					CreateEndingStory(templateIds[_data.template], origin, new List<Person>());

					// The reported story id uses the 1-based tier, the same value the target
					// lookup uses.
					AnalyticsManager.SendEvent("story_end", new Dictionary<string, object>
					{
						{ "story_id", string.Format("pirate_grind_challenge_{0}", _data.tier + 1) },
						{ "choice_count", - 1 },
						{ "time", - 1 }
					});
				}
			}
			else
			{
				current = null;
				_data.position = SavePosition(current, tree);
				_data.nodePosition = SaveNodePosition(current, null);
				// Retry goes straight back to the root page; with current null, Select takes the
				// new-branch path there.
				Select(tree, null);
			}
			return;
		}
		if (branch != null)
		{
			if (node == null)
			{
				node = branch.node;
			}

			XmlNode story = null;

			// When the branch is already current, the step stays inside its XML and only the node
			// path is saved. A different branch becomes current, and its index is saved as well.
			if (current != null && current == branch)
			{
				story = node.SelectSingleNode("//story");
				_data.nodePosition = SaveNodePosition(branch, story);
			}
			else
			{
				current = branch;
				story = node;
				_data.position = SavePosition(current, tree);
				_data.nodePosition = SaveNodePosition(current, story);
			}

			if (story != null)
			{
				StoryPage page = StoryPart.Interpret(node, writer, choiceHandler, origin);

				// After interpretation, fix problematic replacement for story texts
				if (page.Blocks != null)
				{
					foreach (StoryBlock block in page.Blocks)
					{
						if (block.hasText && !string.IsNullOrEmpty(block.text))
						{
							// Example: with stored tier 1 and two correct branches visited,
							// "{coins} of {maxcoins}" becomes "2 of 4".
							block.text = block.text.Replace("{coins}", CalculateVisited().ToString());
							block.text = block.text.Replace("{maxcoins}", ((int)GetTargetNumByTier(_data.tier + 1)).ToString());
						}
					}
				}

				// We need proper choices when we are at the start node
				XmlNodeList list = story.SelectNodes("./choice");

				if (list != null && list.Count > 0)
				{
					// The interpreter's own choices are dropped so only choices filtered by
					// ModifyChoice and tagged with the branch are added.
					page.Choices.Clear();

					writer.UsePage(page);

					ProcessChoiceRetries(list);

					// Selecting again after filtering picks up only the choice elements
					// ModifyChoice left in place.
					foreach (XmlNode choiceNode in story.SelectNodes("./choice"))
					{
						StoryChoice choice = choiceHandler.Create(node, choiceNode, origin);
						choice.AddContent("branch", branch);
						writer.AddChoice(choice);
					}

					writer.EndPage();
				}
				else
				{
					// Clearing current makes the next Select of a child take the new-branch path
					// and store its position.
					current = null;

					writer.UsePage(page);

					// Works on a copy, so children that ModifyChoice turns down are left off this page
					// but stay in the tree and its saves.
					List<GrindBranch> shown = new List<GrindBranch>(branch.children);
					ProcessChoiceRetries(shown);

					foreach (GrindBranch child in shown)
					{
						StoryChoice choice = choiceHandler.Create(node, child.node, origin);
						if (child.isVisited)
						{
							// Visited children stay listed but cannot be chosen.
							choice.look.Type = choice.type = ChoiceType.Disabled;
						}
						choice.AddContent("branch", child);
						writer.AddChoice(choice);
					}

					writer.EndPage();
				}
			}
		}
	}

	/// <summary>
	/// Adjusts one choice element by the retry count and returns whether it should be shown. With 3
	/// or more retries, a cost's itemModifier current becomes -40.0; with exactly 2, it becomes
	/// -10.0. Below 2, a choice with an ad element is hidden and any cost element is removed. All
	/// edits are made to the XML in place.
	/// </summary>
	public bool ModifyChoice(XmlNode node)
	{
		XmlNode ad = node.SelectSingleNode("./ad");
		XmlNode cost = node.SelectSingleNode("./cost");
		int defaultRetriesBeforeModifier = 2;
		int modifierRetriesIncrement = 1;
		// We either lock things down or clean up offers.
		if (_data.retryCount >= defaultRetriesBeforeModifier + modifierRetriesIncrement)
		{
			if (cost != null)
			{
				XmlNode modifier = cost.SelectSingleNode("./itemModifier");
				modifier.Attributes.GetNamedItem("current").Value = "-40.0";
			}
		}
		else if (_data.retryCount >= defaultRetriesBeforeModifier)
		{
			if (cost != null)
			{
				XmlNode modifier = cost.SelectSingleNode("./itemModifier");
				modifier.Attributes.GetNamedItem("current").Value = "-10.0";
			}
		}
		else
		{
			if (ad != null)
			{
				return false;
			}
			if (cost != null)
			{
				cost.ParentNode.RemoveChild(cost);
			}
		}
		// Cost modifier system manipulation
		return true;
	}

	/// <summary>
	/// Runs backwards so RemoveAt does not shift entries still to be checked; only the list
	/// shrinks, and the branches stay in the tree.
	/// </summary>
	private void ProcessChoiceRetries(List<GrindBranch> branchList)
	{
		if (branchList == null)
		{
			return;
		}

		for (int i = branchList.Count - 1; i >= 0; i--)
		{
			XmlNode nodeChoice = branchList[i].node;
			if (!ModifyChoice(nodeChoice))
			{
				branchList.RemoveAt(i);
			}
		}
	}

	/// <summary>
	/// Rejected choice elements are removed from their parent, so later reads of the same XML no
	/// longer see them.
	/// </summary>
	private void ProcessChoiceRetries(XmlNodeList nodeList)
	{
		for (int i = nodeList.Count - 1; i >= 0; i--)
		{
			XmlNode nodeChoice = nodeList.Item(i);
			if (!ModifyChoice(nodeChoice))
			{
				nodeChoice.ParentNode.RemoveChild(nodeChoice);
			}
		}
	}

	/// <summary>
	/// Listens to StoryManager for choices from any story. For an escape or end choice with meta
	/// content whose grind meta id is complete, it reports completion with true.
	/// </summary>
	private void OnStoryEndChoice(StoryChoice choice = null)
	{
		if (choice != null)
		{
			if (choice.HasFlag(ChoiceType.Escape) || choice.HasFlag(ChoiceType.End))
			{
				// Recover data from internal arguments
				Dictionary<string, object> data = choice.content as Dictionary<string, object>;

				object raw;
				if (data.TryGetValue("meta", out raw))
				{
					object meta = choice.GetMeta(GRIND_META);
					if (meta != null)
					{
						Dictionary<string, object> metaFields = meta as Dictionary<string, object>;
						if (metaFields != null)
						{
							object rawId = null;
							metaFields.TryGetValue("id", out rawId);
							switch (rawId as string)
							{
								case "complete":
									onComplete.Invoke(challengeType, true);
									break;
							}
						}
					}
				}
				return;
			}
		}
	}

	/// <summary>
	/// Handles this challenge's own choices. Escape or end choices with grind meta end the run
	/// through Select with isEnd. Correct and wrong take the same path, since the outcome is read
	/// later from isCorrect, and retry goes back to the root. A null choice opens the root page,
	/// and any other choice moves to its branch, optionally at a next node inside it.
	/// </summary>
	private void OnStoryChoice(StoryChoice choice = null)
	{
		if (choice != null)
		{
			if (choice.HasFlag(ChoiceType.Escape) || choice.HasFlag(ChoiceType.End))
			{
				// Recover data from internal arguments
				Dictionary<string, object> data = choice.content as Dictionary<string, object>;
				object rawBranch;
				GrindBranch branch;
				object raw = null;
				XmlNode next = null;
				if (data.TryGetValue("next", out raw))
				{
					next = raw as XmlNode;
				}
				if (data.TryGetValue("branch", out rawBranch))
				{
					branch = rawBranch as GrindBranch;
					object rawMeta;
					if (data.TryGetValue("meta", out rawMeta))
					{
						object meta = choice.GetMeta(GRIND_META);
						if (meta != null)
						{
							Dictionary<string, object> metaFields = meta as Dictionary<string, object>;
							if (metaFields != null)
							{
								object rawId = null;
								metaFields.TryGetValue("id", out rawId);
								switch (rawId as string)
								{
									case "correct":
										Select(branch, next, true);
										break;
									case "wrong":
										Select(branch, next, true);
										break;
									case "retry":
										Select(branch, next, true, true);
										// Incremented after Select has rebuilt the root page, so
										// that page's offers are filtered with the previous count.
										_data.retryCount++;
										break;
									case "complete":
										onComplete.Invoke(challengeType, true);
										break;
								}
							}
						}
					}
				}
				return;
			}
		}
		if (choice == null)
		{
			Select(tree);
		}
		else
		{
			// Recover data from internal arguments
			Dictionary<string, object> data = choice.content as Dictionary<string, object>;
			object rawBranch;
			GrindBranch branch;
			object raw = null;
			XmlNode next = null;
			if (data.TryGetValue("next", out raw))
			{
				next = raw as XmlNode;
			}
			if (data.TryGetValue("branch", out rawBranch))
			{
				branch = rawBranch as GrindBranch;
				Select(branch, next);
			}
		}
	}

	/// <summary>
	/// Parses a new XmlDocument from the recipe text on each call; an unknown template id throws.
	/// </summary>
	private XmlDocument LoadTemplate(string templateId)
	{
		XmlDocument outDoc = new XmlDocument();
		Recipe data;
		if (!Collection.CookBook.Recipes.TryGetValue(templateId, out data))
		{
			throw new System.Exception("The grind template does not exist");
		}

		outDoc.LoadXml(data.Content);
		return outDoc;
	}

	/// <summary>
	/// Wraps the template's ending story in a new recipe with a fixed id and lets the factory build
	/// the Story. The story is registered both at the location and in Collection, with progress 0.5
	/// and interrupts ignored.
	/// </summary>
	private void CreateEndingStory(string template, Location location, List<Person> people)
	{
		// Restore from template
		XmlDocument outDoc = LoadTemplate(template);
		XmlNode validDialog = outDoc.SelectSingleNode("//ending/story");
		Recipe recipe = new Recipe();
		recipe.Group = "story";
		recipe.Content = Collection.Factory.CreateXmlString(validDialog);
		// BE VERY CAREFUL with this, as we cannot retrieve it from the master template unless we do it this way
		recipe.Id = "story_pirate_grind_ending";
		Base baseData = Collection.Factory.Create(recipe);
		if (baseData != null)
		{
			Story story = baseData as Story;
			story.Generated = "Grind";
			story.Location = location;
			story.Progress = 0.5f;
			story.People = people;
			story.Id = recipe.Id;
			story.IgnoreInterupt = true;
			location.AddStory(story);
			Collection.AddStory(story.Id, story);
		}
	}
}
