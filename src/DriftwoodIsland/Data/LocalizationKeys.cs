namespace DriftwoodIsland.Data
{
	/// <summary>
	/// Keys of localization.xml that the code names.
	/// </summary>
	public static class LocalizationKeys
	{
		public const string ui_event_starts = "ui_event_starts";

		public const string ui_event_ends = "ui_event_ends";
	}
}
