// Stand-in for the Lumos analytics service, not the service: each event is printed and kept for
// the run, and nothing is sent anywhere.

public static class LumosAnalytics
{
	public static void RecordEvent(string eventName, string category, bool unique)
	{
		UnityEngine.Engine.Print(string.Format("analytics: {0} {1}", eventName, category));
	}
}
