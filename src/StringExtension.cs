using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;


public static class StringExtension
{
	/// <summary>
	/// Converts the element strings to a string so that the strings are separated by commas, 
	/// and square brackets at the beginning and end of the string
	/// </summary>
	public static string ContentToString<TElement>( this IEnumerable<TElement> list, bool everyElementOnNewLine = false )
	{
		// A single element prints bare, with no count or braces.
		if ( list.Count() == 1 )
		{
			var enumerator = list.GetEnumerator();
			enumerator.MoveNext();
			return enumerator.Current.ToString();
		}
		// Output has the form "[2]{a, b}"; an empty list gives "[0]{}".
		var stringBuilder = new StringBuilder( "[" + list.Count() + "]{" );
		var first = true;
		foreach ( var elem in list )
		{
			if ( first ) first = false;
			else stringBuilder.Append( ", " );
			if ( everyElementOnNewLine )
				stringBuilder.Append( "\n    " );
			stringBuilder.Append( elem.ToString() );
		}
		if ( everyElementOnNewLine )
			stringBuilder.Append( "\n    " );
		stringBuilder.Append("}");
		return stringBuilder.ToString();
	}
	
	public static string Quoted(this string str) { return "\"" + str + "\""; }
}
