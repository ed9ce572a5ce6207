using System;
using System.Linq.Expressions;

namespace WELNEVEL.SystemEx
{
	/// <summary>
	/// A property helper class 
	/// </summary>
	public static class Property
	{
		/// <summary>
		/// Gets the name of the property.
		/// </summary>
		/// <typeparam name="T"></typeparam>
		/// <param name="object">The @object.</param>
		/// <param name="expression">The expression.</param>
		/// <returns>The property name string</returns>
		public static string GetPropertyName<T>(
			this T @object, 
			Expression<Func<T, object>> expression )
		{
			// Only the body of the lambda is inspected; the parameter of type T is never used, so
			// it exists just to let callers name members of T without an instance.
			Expression body = expression.Body;
			return GetMemberName( body );
		}

		/// <summary>
		/// Gets the name of the property.
		/// </summary>
		/// <param name="object">The object.</param>
		/// <param name="expression">The expression.</param>
		/// <returns>The property name string</returns>
		public static string GetPropertyName(
			this object @object,
			Expression<Func<object>> expression )
		{
			// The object argument only makes this an extension method; the name comes from the
			// lambda alone.
			Expression body = expression.Body;
			return GetMemberName( body );
		}

		/// <summary>
		/// Gets the name of the property.
		/// </summary>
		/// <typeparam name="T"></typeparam>
		/// <param name="expression">The expression.</param>
		/// <returns>The property name string</returns>
		public static string GetPropertyName<T>(
			Expression<Func<T, object>> expression )
		{
			Expression body = expression.Body;
			return GetMemberName( body );
		}

		/// <summary>
		/// Gets the name of the property.
		/// </summary>
		/// <param name="expression">The expression.</param>
		/// <returns>The property name string</returns>
		public static string GetPropertyName(
			Expression<Func<object>> expression )
		{
			Expression body = expression.Body;
			return GetMemberName( body );
		}

		/// <summary>
		/// Gets the name of the member.
		/// </summary>
		/// <param name="expression">The expression.</param>
		/// <returns>The string representing the name of the member in the given expression</returns>
		public static string GetMemberName( Expression expression )
		{
			// A chained access such as () => a.B.C is walked from the innermost member outward,
			// giving "a.B.C" with a local captured as the first name. If the chain starts at a
			// lambda parameter, the parameter is not a MemberAccess node, so x => x.B.C gives
			// "B.C".
			if ( expression is MemberExpression )
			{
				var memberExpression = (MemberExpression)expression;

				// A static member has no inner expression and gives its own name.
				if ( memberExpression.Expression != null && memberExpression.Expression.NodeType == ExpressionType.MemberAccess )
				{
					return GetMemberName( memberExpression.Expression ) + "." + memberExpression.Member.Name;
				}

				return memberExpression.Member.Name;
			}

			// A value-type property returned as object is wrapped in a Convert node, so it is
			// unwrapped here and the name of the inner member is returned.
			if ( expression is UnaryExpression )
			{
				var unaryExpression = (UnaryExpression)expression;

				if ( unaryExpression.NodeType != ExpressionType.Convert )
					throw new Exception( string.Format( "Cannot interpret member from {0}", expression ) );

				return GetMemberName( unaryExpression.Operand );
			}

			// Anything that is not a member access or a conversion, such as a method call or a
			// constant, ends up here and throws.
			throw new Exception( string.Format( "Could not determine member from {0}", expression ) );
		}
	}
}
