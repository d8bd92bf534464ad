using System;
using System.ComponentModel;
using System.Linq.Expressions;

namespace Dorrevia.Framework.Wpf.Extensions
{
	/// <summary>
	/// Turns a property access such as () => this.Name into the name of the property.
	/// </summary>
	public static class ExpressionExtensions
	{
		/// <summary>
		/// Throws ArgumentException when the expression does not end in a member access.
		/// </summary>
		public static string GetMemberName<T>(this Expression<Func<T>> expression)
		{
			Expression body = expression.Body;
			// A value-type property is boxed when T is object, which wraps it in a conversion.
			if (body is UnaryExpression unary && unary.NodeType == ExpressionType.Convert)
			{
				body = unary.Operand;
			}

			MemberExpression member = body as MemberExpression;
			if (member == null)
			{
				throw new ArgumentException("The expression must name a property.", "expression");
			}

			return member.Member.Name;
		}

		public static PropertyChangedEventArgs CreateChangeEventArgs<T>(this Expression<Func<T>> expression)
		{
			return new PropertyChangedEventArgs(expression.GetMemberName());
		}
	}
}
