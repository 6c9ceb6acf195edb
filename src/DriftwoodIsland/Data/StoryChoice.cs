using System.Collections.Generic;

namespace DriftwoodIsland.Data
{
	/// <summary>
	/// One choice of a story page: its type flags, how it looks, and the content it carries
	/// (such as "next", "branch" and "meta").
	/// </summary>
	public class StoryChoice
	{
		public class Look
		{
			public ChoiceType Type { get; set; }
		}

		public ChoiceType type;

		public Look look = new Look();

		public Dictionary<string, object> content = new Dictionary<string, object>();

		public void AddContent(string key, object value)
		{
			content[key] = value;
		}

		public bool HasFlag(ChoiceType flag)
		{
			return (type & flag) == flag;
		}

		/// <summary>
		/// The meta of that name that the choice carries, or null.
		/// </summary>
		public object GetMeta(string name)
		{
			throw new System.NotImplementedException();
		}
	}
}
