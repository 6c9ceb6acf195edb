using System.Collections.Generic;
using System.Linq;

/// <summary>
/// Registry of the social and publisher connections that the start registers.
/// </summary>
public static class SocialManager
{
	private static List<object> connections = new List<object>();

	public static void AddConnection(object connection)
	{
		connections.Add(connection);
	}

	/// <summary>
	/// The first registered connection of that type, or null when none is registered.
	/// </summary>
	public static T GetConnection<T>() where T : class
	{
		return connections.OfType<T>().FirstOrDefault();
	}
}
