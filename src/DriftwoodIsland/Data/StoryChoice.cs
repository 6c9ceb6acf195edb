using System.Collections.Generic;
using DriftwoodIsland.Logic;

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

			public string Text { get; set; }
		}

		public ChoiceType type;

		public Look look = new Look();

		public Dictionary<string, object> content = new Dictionary<string, object>();

		/// <summary>
		/// The handler that made the choice and raises it when picked.
		/// </summary>
		public ChoiceHandler handler;

		/// <summary>
		/// What picking the choice costs; null when free.
		/// </summary>
		public ItemModifier cost;

		/// <summary>
		/// Whether picking the choice plays a rewarded video first.
		/// </summary>
		public bool ad;

		public void AddContent(string key, object value)
		{
			content[key] = value;
		}

		public bool HasFlag(ChoiceType flag)
		{
			return (type & flag) == flag;
		}

		/// <summary>
		/// The attributes of the meta of that name that the choice carries (such as "id"), or null.
		/// </summary>
		public object GetMeta(string name)
		{
			object metas;
			object meta = null;
			if (content.TryGetValue("meta", out metas))
			{
				((Dictionary<string, object>)metas).TryGetValue(name, out meta);
			}
			return meta;
		}
	}
}
