/*
 * Splits an infix expression string into operand, operator and parenthesis tokens, and maps
 * operator symbols to objects that evaluate a left and a right operand. OperatorHelper builds the
 * split pattern from the enabled operator kinds, Tokenizer applies it once when constructed, and
 * TokenEnumerator hands the pieces out one Token at a time. GetPrecedence ranks a symbol, and
 * CreateOperator uses that rank to pick the Operator subclass whose Eval calls the matching method
 * on the left operand. Errors surface as RPN_Exception.
 */
using System;
namespace ExpressionParser
{
	public class Token
	{
		private string m_szValue;
		
		public Token(string szValue )
		{
			m_szValue = szValue;
		}
		
		public string Value
		{
			get {return m_szValue;}
		}
	}
	
	/// <summary>
	/// Splits the expression once, in the constructor; each GetEnumerator call walks that same
	/// stored array with a fresh enumerator.
	/// </summary>
	public class Tokenizer : System.Collections.IEnumerable
	{
		private System.Text.RegularExpressions.Regex m_RegEx;
		private string m_szExpression;
		private ExpressionType m_exType;
		private string[] m_strarrTokens;

		/// <summary>
		/// Enables all three operator kinds.
		/// </summary>
		public Tokenizer(string szExpression) : this (szExpression,ExpressionType.ET_ARITHMETIC|ExpressionType.ET_COMPARISON|ExpressionType.ET_LOGICAL)
		{
		}
		
		public Tokenizer(string szExpression, ExpressionType exType)
		{
			m_szExpression = szExpression;
			m_exType = exType;
			// The regex must exist before SplitExpression runs, because the split uses it.
			m_RegEx = new System.Text.RegularExpressions.Regex(OperatorHelper.GetOperatorsRegEx(m_exType));
			m_strarrTokens = SplitExpression(szExpression);
		}
		
		public System.Collections.IEnumerator GetEnumerator()
		{
			return new TokenEnumerator(m_strarrTokens);
		}
		
		/// <summary>
		/// Because the pattern captures its delimiters, they stay in the result, and empty strings
		/// appear between adjacent delimiters: "a+(b)" gives "a", "+", "", "(", "b", ")", "".
		/// Whitespace is not stripped, so "a + b" gives "a ", "+", " b". Calling this method does
		/// not replace the stored tokens.
		/// </summary>
		public string[] SplitExpression(string szExpression)
		{
			return m_RegEx.Split(szExpression);
		}
	}

	/// <summary>
	/// Walks a token array in order and wraps each string in a new Token.
	/// </summary>
	public class TokenEnumerator : System.Collections.IEnumerator
	{
		private string[] m_strarrTokens;
		private int m_nIdx;
		private Token m_Token;
		
		public TokenEnumerator(string[] strarrTokens)
		{
			m_strarrTokens = strarrTokens;
			Reset();
		}

		/// <summary>
		/// Null until the first successful MoveNext; after MoveNext returns false it still holds
		/// the last token.
		/// </summary>
		public object Current 
		{
			get {return m_Token;}
		}

		public bool MoveNext()
		{
			if (m_nIdx >= m_strarrTokens.Length)
			{
				return false;
			}
			m_Token = new Token(m_strarrTokens[m_nIdx]);
			m_nIdx++;
			return true;
		}
		
		/// <summary>
		/// Rewinds the index only; Current keeps the previous token until the next MoveNext.
		/// </summary>
		public void Reset()
		{
			m_nIdx = 0;
		}
	}
	
	public class RPN_Exception : System.ApplicationException
	{
		public RPN_Exception()
		{
		}
		
		public RPN_Exception(string szMessage) : base(szMessage)
		{
		}
		
		public RPN_Exception(string szMessage, System.Exception innerException) : base(szMessage, innerException)
		{
		}
	}

	public abstract class Operand : ExpressionParser.IOperand
	{
		protected string m_szVarName = "";
		protected object m_VarValue = null;

		public Operand(string szVarName, object varValue)
		{
			m_szVarName = szVarName;
			m_VarValue = varValue;
		}

		/// <summary>
		/// Value stays null until it is set or ExtractAndSetValue fills it.
		/// </summary>
		public Operand(string szVarName)
		{
			m_szVarName = szVarName;
		}
		
		public override string ToString()
		{
			return m_szVarName;
		}
		
		public string Name
		{
			get 
			{
				return m_szVarName;
			}
			set
			{
				m_szVarName = value;
			}
		}
		
		public System.Object Value
		{
			get 
			{
				return m_VarValue;
			}
			set
			{
				m_VarValue = value;
			}
		}
		
		public abstract void ExtractAndSetValue(string szValue, bool bFormula);
	}

	public class OperandHelper
	{

		public static Operand CreateOperand(string szVarName, System.Type varType, object varValue)
		{
			Operand opRet = null;

			// Type.ToString gives the full type name, so both Int32 and Int64 become a
			// LongOperand; every other type throws.
			switch(varType.ToString())
			{
					case "System.Int32":
					case "System.Int64":
						opRet = new LongOperand(szVarName, varValue);
						break;
					default:
						throw new RPN_Exception("Unhandled type : " + varType.ToString());
			}
			return opRet;
		}

		public static Operand CreateOperand(string szVarName, System.Type varType)
		{
			return CreateOperand(szVarName, varType, null);
		}

	}

	public abstract class Operator : ExpressionParser.IOperator
	{
		protected string m_szOperator = "";

		public Operator(char cOperator)
		{
			// Stores the char as a one-character string, so both constructors compare against the
			// same symbol strings.
			m_szOperator = new string(cOperator, 1);
		}

		public Operator(string szOperator)
		{
			m_szOperator = szOperator;
		}
		
		public override string ToString()
		{
			return m_szOperator;
		}
		
		public string Value
		{
			get
			{
				return m_szOperator;
			}
			
			set
			{
				m_szOperator = value;
			}
		}
		
		public abstract IOperand Eval(IOperand lhs, IOperand rhs);
	}

	public class ArithmeticOperator : Operator
	{
		public ArithmeticOperator(char cOperator) : base(cOperator)
		{}

		public ArithmeticOperator(string szOperator) : base (szOperator)
		{}

		public override IOperand Eval(IOperand lhs, IOperand rhs)
		{
			// Only the left operand's type is checked; rhs goes unchecked to the left operand's
			// method, which decides what it accepts.
			if (!(lhs is IArithmeticOperations))
			{
				throw new RPN_Exception("Argument invalid in ArithmeticOperator.Eval" + " - " + "Invalid Expression : lhs");
			}

			// A symbol not listed here throws, but only after lhs has passed the type check.
			switch(m_szOperator)
			{
				case "+":
					return ((IArithmeticOperations)lhs).Plus(rhs);
				case "-":
					return ((IArithmeticOperations)lhs).Minus(rhs);
				case "*":
					return ((IArithmeticOperations)lhs).Multiply(rhs);
				case "/":
					return ((IArithmeticOperations)lhs).Divide(rhs);
				case "%":
					return ((IArithmeticOperations)lhs).Modulo(rhs);
				default:
					throw new RPN_Exception("Unsupported Arithmetic operation " + m_szOperator);
			}
		}
	}

	public class ComparisonOperator : Operator
	{
		public ComparisonOperator(char cOperator) : base(cOperator)
		{}

		public ComparisonOperator(string szOperator) : base (szOperator)
		{}

		public override IOperand Eval(IOperand lhs, IOperand rhs)
		{
			// As in ArithmeticOperator, the type check covers lhs only.
			if (!(lhs is IComparisonOperations))
			{
				throw new RPN_Exception("Argument invalid in ComparisonOperator.Eval" + " - " + "Invalid Expression : lhs");
			}

			switch(m_szOperator)
			{
				case "==":
					return ((IComparisonOperations)lhs).EqualTo(rhs);
				case "!=":
					return ((IComparisonOperations)lhs).NotEqualTo(rhs);
				case "<":
					return ((IComparisonOperations)lhs).LessThan(rhs);
				case "<=":
					return ((IComparisonOperations)lhs).LessThanOrEqualTo(rhs);
				case ">":
					return ((IComparisonOperations)lhs).GreaterThan(rhs);
				case ">=":
					return ((IComparisonOperations)lhs).GreaterThanOrEqualTo(rhs);
				default:
					throw new RPN_Exception("Unsupported Comparison operation " + m_szOperator);
			}
		}
	}

	public class LogicalOperator : Operator
	{
		public LogicalOperator(char cOperator) : base(cOperator)
		{}

		public LogicalOperator(string szOperator) : base (szOperator)
		{}

		public override IOperand Eval(IOperand lhs, IOperand rhs)
		{
			if (!(lhs is ILogicalOperations))
			{
				throw new RPN_Exception("Argument invalid in LogicalOperator.Eval" + " - " + "Invalid Expression : lhs");
			}

			switch(m_szOperator)
			{
				case "&&":
					return ((ILogicalOperations)lhs).AND(rhs);
				case "||":
					return ((ILogicalOperations)lhs).OR(rhs);
				default:
					throw new RPN_Exception("Unsupported Logical operation " + m_szOperator);
			}
		}
	}

	/// <summary>
	/// Knows the operator symbols of each kind: the split pattern, operator precedence and the
	/// Operator subclass that evaluates a symbol.
	/// </summary>
	public class OperatorHelper
	{
		// Two-character symbols come before their one-character prefixes so the pattern matches them whole.
		private static string[] m_szArithmeticOps = {"+", "-", "*", "/", "%"};
		private static string[] m_szComparisonOps = {"==", "!=", "<=", ">=", "<", ">"};
		private static string[] m_szLogicalOps = {"&&", "||"};

		/// <summary>
		/// A capturing group of the parentheses and the enabled operators, so Regex.Split keeps
		/// them as tokens between the operands.
		/// </summary>
		public static string GetOperatorsRegEx(ExpressionType exType)
		{
			// Each kind's symbols are added only when its flag bit is set; with no bits set, the
			// pattern matches parentheses alone.
			System.Collections.ArrayList arrOps = new System.Collections.ArrayList();
			if ((exType & ExpressionType.ET_LOGICAL) != 0)
				arrOps.AddRange(m_szLogicalOps);
			if ((exType & ExpressionType.ET_COMPARISON) != 0)
				arrOps.AddRange(m_szComparisonOps);
			if ((exType & ExpressionType.ET_ARITHMETIC) != 0)
				arrOps.AddRange(m_szArithmeticOps);

			// Escaping keeps symbols such as "|" and "*" literal. With ET_LOGICAL alone the result
			// is (\(|\)|&&|\|\|).
			System.Text.StringBuilder sbRegEx = new System.Text.StringBuilder("(\\(|\\)");
			foreach (string szOp in arrOps)
			{
				sbRegEx.Append("|" + System.Text.RegularExpressions.Regex.Escape(szOp));
			}
			return sbRegEx.Append(")").ToString();
		}

		public static bool IsOperator(string szToken)
		{
			// Parentheses and operands rank 0, so they are not operators; every known symbol
			// counts, whichever kinds a Tokenizer enabled.
			return GetPrecedence(szToken) > 0;
		}

		/// <summary>
		/// * / % rank above + -, above comparisons, above && ||. Anything else gives 0.
		/// </summary>
		public static int GetPrecedence(string szOperator)
		{
			// Ranks depend on array positions: "*" (index 2), "/" and "%" give 4, "+" and "-" give
			// 3, "<=" gives 2, "&&" gives 1, "(" gives 0. Reordering m_szArithmeticOps changes
			// precedence.
			if (System.Array.IndexOf(m_szArithmeticOps, szOperator) >= 2)
				return 4;
			if (System.Array.IndexOf(m_szArithmeticOps, szOperator) >= 0)
				return 3;
			if (System.Array.IndexOf(m_szComparisonOps, szOperator) >= 0)
				return 2;
			if (System.Array.IndexOf(m_szLogicalOps, szOperator) >= 0)
				return 1;
			return 0;
		}

		public static Operator CreateOperator(string szOperator)
		{
			// Reuses the rank to choose the class, so both arithmetic ranks map to
			// ArithmeticOperator and rank 0 throws.
			switch (GetPrecedence(szOperator))
			{
				case 4:
				case 3:
					return new ArithmeticOperator(szOperator);
				case 2:
					return new ComparisonOperator(szOperator);
				case 1:
					return new LogicalOperator(szOperator);
				default:
					throw new RPN_Exception("Unknown operator " + szOperator);
			}
		}
	}
}
