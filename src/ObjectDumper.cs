using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;

/// <summary>
/// A value as readable text for the log: strings quoted, maps as [ key: value ], lists as [ a, b ].
/// </summary>
public static class ObjectDumper
{
	public static string Dump(object value)
	{
		if (value == null)
			return "null";
		if (value is string)
			return "\"" + value + "\"";
		List<string> parts = new List<string>();
		IDictionary map = value as IDictionary;
		if (map != null)
		{
			foreach (DictionaryEntry entry in map)
				parts.Add(Dump(entry.Key) + ": " + Dump(entry.Value));
			return "[ " + string.Join(", ", parts) + " ]";
		}
		IEnumerable list = value as IEnumerable;
		if (list != null)
		{
			foreach (object item in list)
				parts.Add(Dump(item));
			return "[ " + string.Join(", ", parts) + " ]";
		}
		return Convert.ToString(value, CultureInfo.InvariantCulture);
	}
}
