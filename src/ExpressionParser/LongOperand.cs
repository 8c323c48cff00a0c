using System;
namespace ExpressionParser
{
	/// <summary>
	/// An integer operand held as a long. Each operation returns a new operand, so a postfix
	/// list keeps its own operands and can be evaluated again.
	/// </summary>
	public class LongOperand : Operand, IArithmeticOperations
	{
		public LongOperand(string szVarName, object varValue) : base(szVarName, varValue == null ? null : (object)Convert.ToInt64(varValue))
		{
		}

		/// <summary>
		/// A number sets Value. In a formula any other token names a variable, whose value is
		/// bound at evaluation, so Value stays null.
		/// </summary>
		public override void ExtractAndSetValue(string szValue, bool bFormula)
		{
			long nValue;
			if (long.TryParse(szValue, out nValue))
			{
				m_VarValue = nValue;
			}
			else if (!bFormula)
			{
				throw new RPN_Exception("Invalid number : " + szValue);
			}
		}

		private long RhsValue(IOperand rhs)
		{
			return Convert.ToInt64(((Operand)rhs).Value);
		}

		public IOperand Plus(IOperand rhs)
		{
			return new LongOperand("", (long)m_VarValue + RhsValue(rhs));
		}

		public IOperand Minus(IOperand rhs)
		{
			return new LongOperand("", (long)m_VarValue - RhsValue(rhs));
		}

		public IOperand Multiply(IOperand rhs)
		{
			return new LongOperand("", (long)m_VarValue * RhsValue(rhs));
		}

		public IOperand Divide(IOperand rhs)
		{
			return new LongOperand("", (long)m_VarValue / RhsValue(rhs));
		}

		public IOperand Modulo(IOperand rhs)
		{
			return new LongOperand("", (long)m_VarValue % RhsValue(rhs));
		}
	}
}
