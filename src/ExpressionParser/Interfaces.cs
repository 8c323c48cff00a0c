/*
 * Contracts for a small expression evaluator: an operand opts into arithmetic, comparison or
 * logical operators by implementing the matching interface, and each operation treats its receiver
 * as the left-hand side and returns a new operand. IOperator.Eval is handed both sides explicitly.
 */
namespace ExpressionParser
{
	/// <summary>
	/// The kinds of operator a Tokenizer splits on; they combine with |.
	/// </summary>
	[System.Flags]
	public enum ExpressionType
	{
		/// <summary>
		/// The values are distinct powers of two so that flags combine without overlap; for example
		/// ET_ARITHMETIC | ET_LOGICAL is 5.
		/// </summary>
		ET_ARITHMETIC = 1,
		ET_COMPARISON = 2,
		ET_LOGICAL = 4
	}

	public interface IOperand
	{
	}

	public interface IOperator
	{
		IOperand Eval(IOperand lhs, IOperand rhs);
	}

	public interface IArithmeticOperations
	{
		IOperand Plus(IOperand rhs);
		IOperand Minus(IOperand rhs);
		IOperand Multiply(IOperand rhs);
		IOperand Divide(IOperand rhs);
		IOperand Modulo(IOperand rhs);
	}

	public interface IComparisonOperations
	{
		IOperand EqualTo(IOperand rhs);
		IOperand NotEqualTo(IOperand rhs);
		IOperand LessThan(IOperand rhs);
		IOperand LessThanOrEqualTo(IOperand rhs);
		IOperand GreaterThan(IOperand rhs);
		IOperand GreaterThanOrEqualTo(IOperand rhs);
	}

	public interface ILogicalOperations
	{
		IOperand AND(IOperand rhs);
		IOperand OR(IOperand rhs);
	}
}
