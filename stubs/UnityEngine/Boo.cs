// Stand-in for the Boo runtime (Boo.Lang, Boo.Lang.Runtime): the late-bound helpers the scripts call.
using System;
using System.Globalization;

namespace Boo.Lang
{
	static class Placeholder
	{
	}
}

namespace Boo.Lang.Runtime
{
	public class RuntimeServices
	{
		public static bool ToBool(object value) => value is bool b ? b : value != null;
		public static bool EqualityOperator(object lhs, object rhs) => object.Equals(lhs, rhs);
		public static float UnboxSingle(object value) => Convert.ToSingle(value, CultureInfo.InvariantCulture);

		/// <summary>
		/// Only addition, subtraction and multiplication are matched by name, and any other name
		/// divides; the Boo runtime handles more operators.
		/// </summary>
		public static object InvokeBinaryOperator(string operatorName, object lhs, object rhs)
		{
			if (lhs is int a && rhs is int b)
			{
				return operatorName == "op_Addition" ? a + b : operatorName == "op_Subtraction" ? a - b : operatorName == "op_Multiply" ? a * b : (object)(a / b);
			}
			double x = Convert.ToDouble(lhs, CultureInfo.InvariantCulture), y = Convert.ToDouble(rhs, CultureInfo.InvariantCulture);
			double r = operatorName == "op_Addition" ? x + y : operatorName == "op_Subtraction" ? x - y : operatorName == "op_Multiply" ? x * y : x / y;
			return lhs is double || rhs is double ? r : (object)(float)r;
		}
	}
}
