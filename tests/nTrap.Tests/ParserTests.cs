/*
 * Exercises RPNParser end to end: infix text is turned into a postfix list, printed with
 * Convert2String, and evaluated against a Hashtable of variable values. The bool argument decides
 * whether identifiers are accepted; with false only numbers parse. A postfix list is reusable
 * across evaluations with different values, and every parse or evaluation error surfaces as
 * RPN_Exception.
 */
using System;
using System.Collections;
using ExpressionParser;
using Xunit;

namespace nTrap.Tests
{
	public class ParserTests
	{
		private static readonly Type Int32Type = typeof(int);

		/// <summary>
		/// Builds the variable table from alternating name and value arguments; an odd count makes
		/// pairs[i + 1] run past the end.
		/// </summary>
		private static Hashtable Values(params object[] pairs)
		{
			Hashtable values = new Hashtable();
			for (int i = 0; i < pairs.Length; i += 2)
				values.Add(pairs[i], pairs[i + 1]);
			return values;
		}

		[Fact]
		public void PostfixFollowsPrecedenceAndParentheses()
		{
			RPNParser parser = new RPNParser();
			ArrayList postfix = parser.GetPostFixNotation("a+b*(c-d)", Int32Type, true);

			Assert.Equal("a b c d - * +", parser.Convert2String(postfix));
			// Multiplication binds tighter than addition and parentheses go first, giving 2 + 3 *
			// (7 - 4) = 11.
			Assert.Equal(2L + 3L * (7L - 4L), parser.EvaluateRPN(postfix, Int32Type, Values("a", 2L, "b", 3L, "c", 7L, "d", 4L)));
			Assert.Equal("a b <= c d == &&", parser.Convert2String(parser.GetPostFixNotation("a<=b && c==d", Int32Type, true)));
			Assert.Equal("2 3 * 4 -", parser.Convert2String(parser.GetPostFixNotation("2 * 3 - 4", Int32Type, false)));
			// Operators of equal precedence apply left to right: 17 % 5 is 2, and 2 / 2 is 1. No
			// variable table is needed for a numbers-only expression.
			Assert.Equal(17L % 5L / 2L, parser.EvaluateRPN(parser.GetPostFixNotation("17 % 5 / 2", Int32Type, false), Int32Type, null));
		}

		[Fact]
		public void OnePostfixListIsEvaluatedAgainWithOtherValues()
		{
			RPNParser parser = new RPNParser();
			ArrayList postfix = parser.GetPostFixNotation("x*(y+10)", Int32Type, true);

			// 2 * (3 + 10) gives 26; the second call reuses the same list with int rather than
			// long values, and -3 * (1 + 10) gives -33.
			Assert.Equal(26L, parser.EvaluateRPN(postfix, Int32Type, Values("x", 2L, "y", 3L)));
			Assert.Equal(-33L, parser.EvaluateRPN(postfix, Int32Type, Values("x", -3, "y", 1)));
		}

		[Fact]
		public void ErrorsAreReportedAsRpnExceptions()
		{
			RPNParser parser = new RPNParser();

			// Unbalanced parentheses fail either way round, and identifiers fail when the bool
			// flag is false.
			Assert.Throws<RPN_Exception>(() => parser.GetPostFixNotation("(a+b", Int32Type, true));
			Assert.Throws<RPN_Exception>(() => parser.GetPostFixNotation("a+b)", Int32Type, true));
			Assert.Throws<RPN_Exception>(() => parser.GetPostFixNotation("a+b", Int32Type, false));

			ArrayList postfix = parser.GetPostFixNotation("a-b", Int32Type, true);
			// b has no value in the table, so evaluation fails even though parsing succeeded.
			Assert.Throws<RPN_Exception>(() => parser.EvaluateRPN(postfix, Int32Type, Values("a", 1L)));
			// Comparison and logical expressions parse for int but cannot be evaluated for it.
			Assert.Throws<RPN_Exception>(() => parser.EvaluateRPN(parser.GetPostFixNotation("a<=b", Int32Type, true), Int32Type, Values("a", 1L, "b", 2L)));
			Assert.Throws<RPN_Exception>(() => parser.EvaluateRPN(parser.GetPostFixNotation("a&&b", Int32Type, true), Int32Type, Values("a", 1L, "b", 2L)));
			// An operator with no left operand parses but cannot be evaluated.
			Assert.Throws<RPN_Exception>(() => parser.EvaluateRPN(parser.GetPostFixNotation("*5", Int32Type, false), Int32Type, null));
			// string is not an accepted operand type, so parsing itself fails.
			Assert.Throws<RPN_Exception>(() => parser.GetPostFixNotation("1+2", typeof(string), false));
		}
	}
}
