using System.Collections.Generic;
using System.Xml;

/// <summary>
/// One node of a grind challenge's story tree.
/// </summary>
public class GrindBranch
{
	public int index;

	public XmlNode node;

	public int depth;

	public GrindBranch parent;

	public List<GrindBranch> children;

	public bool isVisited;

	public bool isCorrect;
}
