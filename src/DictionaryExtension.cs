using System;
using System.Collections.Generic;

public static class DictionaryExtension
{
	/// <summary>
	/// The value under key as T, converted when isConvert is set (e.g. a number read as a string);
	/// default(T) when the key is missing.
	/// </summary>
	public static T Get<T>(this Dictionary<string, object> dic, string key, bool isConvert)
	{
		object value;
		if (!dic.TryGetValue(key, out value))
		{
			return default(T);
		}
		if (isConvert)
		{
			return (T)Convert.ChangeType(value, typeof(T));
		}
		return (T)value;
	}
}
