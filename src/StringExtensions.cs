/*
 * Returns true for null, for empty strings and for strings made only of whitespace; the first
 * character that is not whitespace ends the scan with false.
 */
using System;

public static class StringExtensions
{
	// http://referencesource.microsoft.com/#mscorlib/system/string.cs
	[System.Diagnostics.Contracts.Pure]
	public static bool IsNullOrWhiteSpace(string value) {
		if (value != null) {
			for (int i = 0; i < value.Length; i++) {
				if (!Char.IsWhiteSpace(value[i])) return false;
			}
		}
		
		return true;
	}

}
