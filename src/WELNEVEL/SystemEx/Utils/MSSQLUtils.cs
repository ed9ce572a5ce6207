using System;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;

namespace WELNEVEL.SystemEx.Utils {
	/// <summary>
	/// Spaces and commas not between digits split the input into terms, and every term becomes a
	/// quoted prefix term joined by AND. For example, "foo 3,5" gives "foo*" AND "3.5*".
	/// </summary>
	public class MSSQLUtils {
		/// <summary>
		/// Converts a string from a UI text input into fulltext search syntax, making
		/// every given term required, supporting wildcards, multiple terms, and
		/// accepting both dot and comma decimal syntax for numeric input.
		/// </summary>
		/// <param name="text">The text.</param>
		/// <returns></returns>
		public static string ConvertToFulltextClause( string text )
		{
			// trim
			var search = text.Trim();

			// split on the basic word delimiters (comma and space); a comma between two digits is
			// a decimal mark and stays in its term
			var terms = Regex.Split( search, @" |(?<!\d),|,(?!\d)" )
				.Where( term => term.Length > 0 );

			// process the terms
			var str = new StringBuilder();

			foreach( var term in terms )
			{
				if ( str.Length > 0 ) str.Append( " AND " );

				// check if the term is numeric or not
				double numeric;

				// A term that parses with either a dot or a comma as the decimal mark counts as a
				// number. Which form succeeds depends on the current culture.
				if ( double.TryParse( term.Replace( ",", "." ), out numeric ) ||
					double.TryParse( term.Replace( ".", "," ), out numeric ) )
				{
					// this is a numeric term
					str.Append( @"""" );

					// Whole numbers are written in their parsed form, so "7.0" becomes "7*".
					// Fractional numbers keep the text as typed, with commas replaced by dots.
					if ( numeric != Math.Truncate( numeric ) )
						str.Append( term.Replace( ",", "." ) );
					else
						str.Append( numeric );

					str.Append( "*" );
					str.Append( @"""" );
				}
				else
				{
					// treat it as a normal string
					str.Append( @"""" );
					// Double quotes are removed from the term so it cannot end the quoted phrase
					// early.
					str.Append( term.Replace( @"""", "" ) );
					str.Append( "*" );
					str.Append( @"""" );
				}
			}

			return str.ToString();
		}
	}
}
