using System;
using System.Globalization;

public static class GenericParser
{
	/// <summary>
	/// Parses a number-like string into T the same way on every device culture.
	/// </summary>
	public static bool TryParse<T>(string value, out T result)
	{
		try
		{
			result = (T)Convert.ChangeType(value, typeof(T), CultureInfo.InvariantCulture);
			return true;
		}
		catch (Exception e) when (e is FormatException || e is OverflowException || e is InvalidCastException || e is ArgumentNullException)
		{
			result = default(T);
			return false;
		}
	}
}
