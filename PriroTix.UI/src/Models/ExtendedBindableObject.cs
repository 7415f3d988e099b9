using System;
using System.Reflection;
using System.Linq.Expressions;
using Xamarin.Forms;

namespace PriroTix.UI.Models
{
    /// <summary>
    /// Extended Bindable Object.
    /// </summary>
    public abstract class ExtendedBindableObject : BindableObject
    {
        /// <summary>
        /// Extension which allows us to define a Property expression.
        /// </summary>
        /// <param name="property">Property expression.</param>
        /// <typeparam name="T">Therer we hav no object so just use Gneric type</typeparam>
        public void RaisePropertyChanged<T>(Expression<Func<T>> property)
        {
            // Takes the property name from a lambda such as () => Title, so a rename in code also
            // renames the change notification.
            string name = GetMemberInfo(property).Name;

            OnPropertyChanged(name);
        }

        /// <summary>
        /// Gets the member info.
        /// </summary>
        /// <returns>The member info.</returns>
        /// <param name="expression">Expression.</param>
        private MemberInfo GetMemberInfo(Expression expression)
        {
            // The body must be a member access, optionally wrapped in a conversion; any other
            // lambda throws an InvalidCastException.
            MemberExpression operand;
            LambdaExpression lambdaExpression = (LambdaExpression)expression;
            // A conversion node appears when a value-type property is boxed to match T, e.g. () =>
            // Count with T as object.
            if (lambdaExpression.Body is UnaryExpression)
            {
                UnaryExpression unaryExpression = (UnaryExpression)lambdaExpression.Body;
                operand = (MemberExpression)unaryExpression.Operand;
            }
            else
            {
                operand = (MemberExpression)lambdaExpression.Body;
            }

            return operand.Member;
        }
    }
}
