// Replaces the OneSignal push plug-in: only its LOG_LEVEL enum, which OneSignalPlatform.cs names.
public class OneSignal
{
	public enum LOG_LEVEL
	{
		NONE,
		FATAL,
		ERROR,
		WARN,
		INFO,
		DEBUG,
		VERBOSE
	}
}
