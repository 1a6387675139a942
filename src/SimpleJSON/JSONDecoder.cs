/*
 * Reads JSON text by recursive descent. Decode starts Parse at index 0, and Parse skips whitespace
 * and then dispatches on the first character to ParseObject, ParseArray, ParseString, ParseNumber
 * or ParseLiteral. Every helper takes the string and a position and hands back the position where
 * the caller should continue, either alone or paired with the value in DecodeResult, so nested
 * calls thread one index through the whole text. Malformed structure raises ParseError with the
 * offending index.
 */
using System;
using System.Globalization;
using System.Text;
using System.Collections.Generic;
namespace SimpleJSON
{
	public static class JSONDecoder
	{
		public static JObject Decode(string json)
		{
			// Only the first value is read, and its end index is dropped, so any text after that
			// value is not examined.
			return Parse(json, 0).Value;
		}

		private static DecodeResult Parse(string s, int i)
		{
			JObject obj;
			string tmp;
			i = EatWhitespace(s, i);
			{
				switch (s[i])
				{
					case '{':
						return ParseObject(s, i);
					case '[':
						return ParseArray(s, i);
					case '"':
						// ParseString starts after the opening quote and returns the closing
						// quote's index, so adding one steps past that quote.
						i = ParseString(s, i + 1, out tmp) + 1;
						obj = JObject.CreateString(tmp);
						break;
					case 't':
						i = ParseLiteral(s, i, "true");
						obj = JObject.CreateBoolean(true);
						break;
					case 'f':
						i = ParseLiteral(s, i, "false");
						obj = JObject.CreateBoolean(false);
						break;
					case 'n':
						i = ParseLiteral(s, i, "null");
						obj = JObject.CreateNull();
						break;
					default:
						// A leading minus sign or a digit starts a number, and ParseNumber builds
						// its own DecodeResult with the end index.
						if (IsNumeric(s[i]))
							return ParseNumber(s, i);
						else
							throw new ParseError("Unexpected character " + s[i], i);
				}
			}
			return new DecodeResult(obj, i);
		}


		private static DecodeResult ParseArray(string s, int i)
		{
			var array = new List<JObject>();
			// This is a lookahead for an empty array. It leaves i on '[' so that the loop below
			// steps over '[' and each ',' in the same way.
			int start = EatWhitespace(s, i + 1);

			if (s[start] == ']')
				return new DecodeResult(JObject.CreateArray(array), start + 1);

			// Each pass starts on '[' or ',' and ends on the ',' or ']' after one element. Example
			// [1, 2]: i starts at 0, reaches 2 after the 1, then 5 at ']', and the method returns
			// 6.
			while (s[i] != ']')
			{
				++i;
				var result = Parse(s, i);
				i = EatWhitespace(s, result.EndIndex);
				if (s[i] != ',' && s[i] != ']')
					throw new ParseError("Unexpected character", i);
				array.Add(result.Value);
			}

			return new DecodeResult(JObject.CreateArray(array), i + 1);
		}


		private static DecodeResult ParseObject(string s, int i)
		{
			var dict = new Dictionary<string, JObject>();
			int start = EatWhitespace(s, i + 1);

			if (s[start] == '}')
				return new DecodeResult(JObject.CreateObject(dict), start + 1);

			while (s[i] != '}')
			{
				i = EatWhitespace(s, i + 1);	//Skip '{' or ','
				if (s[i] != '"')
					throw new ParseError("Expected string valued key", i);

				string key;
				// Keys are read by ParseString, so escapes inside keys are decoded as well.
				i = ParseString(s, i + 1, out key) + 1;

				// Expect colon to be next. Eat whitespace, skip the colon, and eat any leading white space.
				i = EatWhitespace(s, i);
				if (s[i] != ':')
					throw new ParseError("Expected colon", i);
				i = i + 1;

				// Parse a value and move the pointer forward after it.
				var result = Parse(s, i);
				i = EatWhitespace(s, result.EndIndex);
				if (s[i] != '}' && s[i] != ',')
					throw new ParseError("Expected comma", i);
				// Because this uses indexer assignment, a repeated key keeps its last value
				// instead of throwing.
				dict[key] = result.Value;
			}

			return new DecodeResult(JObject.CreateObject(dict), i + 1);
		}

		private static int EatWhitespace(string s, int i)
		{
			// Returns i unchanged when it already points at a non-whitespace character.
			while (Char.IsWhiteSpace(s[i]))
				++i;

			return i;
		}

		private static int ParseLiteral(string s, int i, string word)
		{
			// Compares exactly the next word.Length characters, and the error message quotes the
			// text that was found there.
			if (s.Substring(i, word.Length) != word)
				throw new ParseError(string.Format(CultureInfo.InvariantCulture, "Expected {0} but got {1}", word, s.Substring(i, word.Length)), i);

			return i + word.Length;
		}

		/// <summary>
		/// Splits the number into its sign, integer digits, fraction digits with their count, and
		/// exponent, and leaves the arithmetic to JObject.CreateNumber. Example -12.05e3: negative
		/// is true, numerator 12, decimalPlaces 5, precision 2, exponent 3, and isFractional is
		/// true.
		/// </summary>
		private static DecodeResult ParseNumber(string s, int i)
		{
			bool negative = false;
			bool isFractional = false;
			bool expNegative = false;
			if (s[i] == '-')
			{
				negative = true;
				++i;
			}

			ulong numerator = 0;
			// A leading zero is consumed on its own, so the integer part of 0.5 is read as just 0.
			if (s[i] == '0')
				++i;
			else
				while (s.Length > i && Char.IsNumber(s[i]))
				{
					// The checked context makes an integer part beyond the ulong range throw
					// OverflowException instead of wrapping around.
					numerator = checked(numerator * 10 + (ulong)(s[i] - '0'));
					++i;
				}

			ulong decimalPlaces = 0;
			// precision counts the fraction digits, which decimalPlaces alone loses: .05 and .5
			// both give decimalPlaces 5, but precision 2 and 1.
			int precision = 0;

			// Fraction
			if (s.Length > i && s[i] == '.')
			{
				isFractional = true;
				++i;
				while (s.Length > i && Char.IsNumber(s[i]))
				{
					decimalPlaces = checked(decimalPlaces * 10 + (ulong)(s[i] - '0'));
					++i;
					++precision;
				}
			}

			ulong exponent = 0;
			// Exponent
			if (s.Length > i && (s[i] == 'e' || s[i] == 'E'))
			{
				// An exponent marks the number as fractional even without a decimal point, as in
				// 1e3.
				isFractional = true;
				++i;
				// Exponent sign 0 or +
				if (s[i] == '-')
				{
					expNegative = true;
					++i;
				}
				else if (s[i] == '+')
					++i;

				while (s.Length > i && Char.IsNumber(s[i]))
				{
					exponent = checked(exponent * 10 + (ulong)(s[i] - '0'));
					++i;
				}
			}

			return new DecodeResult(JObject.CreateNumber(negative, isFractional, expNegative, numerator, decimalPlaces, precision, exponent), i);
		}

		private static readonly Dictionary<char, string> s_escapes
			= new Dictionary<char, string>
			{
				{'"', "\""},
				{'\\', "\\"},
				{'b', "\b"},
				{'f', "\f"},
				{'n', "\n"},
				{'r', "\r"},
				{'t', "\t"},
			};

		private static bool IsNumeric(char c)
		{
			return c == '-' || ('0' <= c && c <= '9');
		}

		/// <summary>
		/// Returns the closing quote's index and sets result to the decoded text. A first scan
		/// finds that quote and steps past the character after each backslash, so an escaped quote
		/// does not end the string. A string with no escapes is returned as a plain Substring.
		/// </summary>
		private static int ParseString(string s, int start, out string result)
		{
			int i = start;
			bool escaped = false;
			while (s[i] != '"')
			{
				if (s[i] == '\\')
				{
					escaped = true;
					++i;
					if (s_escapes.ContainsKey(s[i]) || s[i] == 'u')
						++i;
					else if (s[i] == 'u')
						i += 5;
				}
				else
					++i;
			}
			if (!escaped)
			{
				result = s.Substring(start, i - start);
				return i;
			}

			// The second pass uses reg to mark the start of the literal run not yet copied, and
			// flushes that run before each escape and at the end. Example a\"b: it copies a,
			// appends the quote, then copies b.
			var sb = new StringBuilder(i - start);
			int reg = start;
			while (s[start] != '"')
			{
				if (s[start] == '\\')
				{
					if (start > reg)
						sb.Append(s, reg, start - reg);
					++start;
					if (s_escapes.ContainsKey(s[start]))
					{
						sb.Append(s_escapes[s[start]]);
						++start;
					}
					else if (s[start] == 'u')
					{
						++start;
						var codepoint = Convert.ToInt32(s.Substring(start, 4), 16);
						sb.Append((char)codepoint);
						start += 4;
					}
					reg = start;
				}
				else
					++start;
			}
			if (reg != start)
				sb.Append(s, reg, start - reg);
			result = sb.ToString();
			return start;
		}

		/// <summary>
		/// Pairs a decoded value with the position where parsing continues in the source string.
		/// </summary>
		private struct DecodeResult
		{
			public readonly JObject Value;
			public readonly int EndIndex;

			public DecodeResult(JObject value, int endIndex)
			{
				Value = value;
				EndIndex = endIndex;
			}
		}
	}
}
