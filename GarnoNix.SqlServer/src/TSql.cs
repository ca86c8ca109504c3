namespace GarnoNix.SqlServer {
  using System.Collections.Generic;

  /// <summary>
  /// Transact-SQL is the language extentions that MS SQL server uses along with the standard ANSI T-SQL
  /// statements. This class is a helper class for dealing with Transact SQL concepts.
  /// </summary>
  internal static class TSql {
	#region Methods (GetDDLTokens)

	/// <summary>
	/// Splits a Transact-SQL statement apart into an array of tokens. The token rules are a bit muddy in this
	/// function because we are trying to properly handle [Delimiters], 'Strings', (a
	/// bunch of parentheses) and white space. We are also trying to conserve the parsed out
	/// text here.
	/// </summary>
	/// <remarks>
	/// Tokens are delimited by spaces, parentheses, brackets, commas, or semi-colons.
	/// </remarks>
	public static List<string> GetDDLTokens(string ddl) {
	  List<string> tokens = new List<string>();
	  // Tabs become single spaces, so a whitespace token never mixes tabs and spaces and keeps one
	  // character per tab.
	  ddl = ddl.Replace("\t", " "); // Convert all tabs to spaces. This makes each identified white space
	  // section standardized. Should we decide to ignore white space, this
	  // will be a significant boon to our parsing efforts.
	  for (int i = 0; i < ddl.Length; i++) {
		// Two-character checks are guarded by Length - 1 so Substring(i, 2) never runs past the
		// end.
		if (i < ddl.Length - 1 && ddl.Substring(i, 2) == "/*") { // Block Comment
		  string layout = ddl.Substring(i, 2);
		  i += 2;
		  // An unterminated block comment stops one short of the end and the closing Substring(i,
		  // 2) then throws.
		  for (; i < ddl.Length - 1 && ddl.Substring(i, 2) != "*/"; i++) { layout += ddl.Substring(i, 1); }
		  layout += ddl.Substring(i, 2);
		  i += 2; // Skip over the closing two character comment delimiter
		  i--; // Jump back one character because the for loop advances past it
		  tokens.Add(layout);
		}
		else if (i < ddl.Length - 1 && ddl.Substring(i, 2) == "--") { // Line comment
		  string text = ddl.Substring(i, 2);
		  i += 2;
		  // A CRLF or a bare LF ends a line comment.
		  for (; i < ddl.Length - 1 && ddl.Substring(i, 2) != "\r\n" && ddl.Substring(i, 1) != "\n"; i++) { text += ddl.Substring(i, 1); }
		  // At end of input the last character is not yet in the text, so it is appended here;
		  // otherwise i steps back so the line break is read next.
		  if (i + 1 == ddl.Length) {
			text += ddl.Substring(i, 1);
		  }
		  else {
			i--;
		  }
		  tokens.Add(text);
		}
		else if (ddl.Substring(i, 1) == " ") { // White space
		  string whitespace = "";
		  // A run of spaces becomes one token, e.g. three spaces yield "   ".
		  for (; i < ddl.Length && ddl.Substring(i, 1) == " "; i++) { whitespace += " "; }
		  i--; // Step back one character because we don't want to miss the next character in the for loop
		  tokens.Add(whitespace);
		}
		else if (i < ddl.Length && (
						ddl.Substring(i, 1) == "("
				 || ddl.Substring(i, 1) == ")"
				 || ddl.Substring(i, 1) == ","
				 || ddl.Substring(i, 1) == ";")) {
		  tokens.Add(ddl.Substring(i, 1));
		}
		else if (i < ddl.Length && ddl.Substring(i, 1) == "[") { // Delimited Identifier
		  string identifier = "";
		  // Text up to and including the first ']' forms the token; an escaped "]]" is not
		  // handled, and a missing ']' runs off the end and throws.
		  for (; ddl.Substring(i, 1) != "]"; i++) { identifier += ddl.Substring(i, 1); }
		  identifier += ddl.Substring(i, 1);
		  tokens.Add(identifier);
		}
		else if (i < ddl.Length && ddl.Substring(i, 1) == "'") { // String
		  string text = ddl.Substring(i, 1);
		  i++;
		  // The scan ends at the next quote, so a doubled quote '' inside a string splits into two
		  // string tokens.
		  for (; ddl.Substring(i, 1) != "'"; i++) { text += ddl.Substring(i, 1); }
		  text += ddl.Substring(i, 1);
		  tokens.Add(text);
		}
		else if (i < ddl.Length - 1 && ddl.Substring(i, 2) == "\r\n") { // Hard Return
		  tokens.Add("\r\n");
		  // Skips the LF so the outer i++ lands after the pair.
		  i++;
		}
		else {
		  // Unquoted Identifier, Need to read til the first space or identifier delimiter
		  string unquotedName = "";
		  for (; i < ddl.Length
			   && ddl.Substring(i, 1) != " "
				 && ddl.Substring(i, 1) != "["
				 && ddl.Substring(i, 1) != "'"
				 && ddl.Substring(i, 1) != "("
				 && ddl.Substring(i, 1) != ")"
				 && ddl.Substring(i, 1) != ","
				 && ddl.Substring(i, 1) != ";"; i++) {
			// Comment starts and CRLF end a bare word so they are tokenized by their own branches.
			if (i < ddl.Length - 1 && (ddl.Substring(i, 2) == "--"
									   || ddl.Substring(i, 2) == "\r\n"
									   || ddl.Substring(i, 2) == "/*")) { break; }
			unquotedName += ddl.Substring(i, 1);
		  }
		  tokens.Add(unquotedName);
		  // The loop stopped on a delimiter that the next pass must see; the step back offsets the
		  // outer i++.
		  i--;
		}
	  }
	  return tokens;
	}

	#endregion
  }
}
