using System;
using System.Collections;
namespace ExpressionParser
{
	/// <summary>
	/// Turns an infix expression into a postfix (reverse Polish) list of operands and operators,
	/// and evaluates that list with a stack.
	/// </summary>
	public class RPNParser
	{
		public RPNParser()
		{
		}

		/// <summary>
		/// Shunting-yard: operands go straight to the list, operators wait on a stack until one of
		/// lower precedence, a closing parenthesis or the end sends them on.
		/// </summary>
		public ArrayList GetPostFixNotation(string szExpr, Type varType, bool bFormula)
		{
			Stack stkOp = new Stack();
			ArrayList arrFinalExpr = new ArrayList();

			foreach (Token token in new Tokenizer(szExpr))
			{
				string szToken = token.Value.Trim();
				if (szToken.Length == 0)
				{
					continue;
				}

				if (szToken == "(")
				{
					stkOp.Push(szToken);
				}
				else if (szToken == ")")
				{
					while (stkOp.Count > 0 && (string)stkOp.Peek() != "(")
					{
						arrFinalExpr.Add(OperatorHelper.CreateOperator((string)stkOp.Pop()));
					}
					if (stkOp.Count == 0)
					{
						throw new RPN_Exception("Unmatched braces");
					}
					stkOp.Pop();
				}
				else if (OperatorHelper.IsOperator(szToken))
				{
					while (stkOp.Count > 0 && OperatorHelper.GetPrecedence((string)stkOp.Peek()) >= OperatorHelper.GetPrecedence(szToken))
					{
						arrFinalExpr.Add(OperatorHelper.CreateOperator((string)stkOp.Pop()));
					}
					stkOp.Push(szToken);
				}
				else
				{
					Operand operand = OperandHelper.CreateOperand(szToken, varType);
					operand.ExtractAndSetValue(szToken, bFormula);
					arrFinalExpr.Add(operand);
				}
			}

			while (stkOp.Count > 0)
			{
				string szOp = (string)stkOp.Pop();
				if (szOp == "(")
				{
					throw new RPN_Exception("Unmatched braces");
				}
				arrFinalExpr.Add(OperatorHelper.CreateOperator(szOp));
			}
			return arrFinalExpr;
		}

		public string Convert2String(ArrayList arrExpr)
		{
			string[] szarrItems = new string[arrExpr.Count];
			for (int i = 0; i < arrExpr.Count; i++)
			{
				szarrItems[i] = arrExpr[i].ToString();
			}
			return String.Join(" ", szarrItems);
		}

		/// <summary>
		/// Variables are bound to new operands from htValues, so the list itself is left as it was.
		/// </summary>
		public object EvaluateRPN(ArrayList arrExpr, Type varType, Hashtable htValues)
		{
			Stack stkPad = new Stack();

			foreach (object item in arrExpr)
			{
				if (item is Operator)
				{
					if (stkPad.Count < 2)
					{
						throw new RPN_Exception("Insufficient operands for " + item);
					}
					IOperand rhs = (IOperand)stkPad.Pop();
					IOperand lhs = (IOperand)stkPad.Pop();
					stkPad.Push(((Operator)item).Eval(lhs, rhs));
				}
				else if (((Operand)item).Value == null)
				{
					string szName = ((Operand)item).Name;
					if (htValues == null || !htValues.ContainsKey(szName))
					{
						throw new RPN_Exception("No value for variable " + szName);
					}
					stkPad.Push(OperandHelper.CreateOperand(szName, varType, htValues[szName]));
				}
				else
				{
					stkPad.Push(item);
				}
			}

			if (stkPad.Count != 1)
			{
				throw new RPN_Exception("Invalid Expression");
			}
			return ((Operand)stkPad.Pop()).Value;
		}
	}
}
