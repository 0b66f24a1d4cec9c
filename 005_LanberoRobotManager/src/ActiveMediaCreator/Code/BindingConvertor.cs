/*
 * Converts a BindingExpression into its source Binding when a MarkupExtension is requested, so the
 * binding itself rather than its current value is produced; ExpressionConverter handles every
 * other target type.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using System.Windows.Markup;

namespace Lanbero.RobotManager.ActiveMediaCreator.Code
{
    public class BindingConvertor : ExpressionConverter
    {
        public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
        {
            return true;
        }

        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
        {
            if (destinationType == typeof(MarkupExtension))
            {
                BindingExpression expression = value as BindingExpression;
                if (expression == null)
                {
                    // Any value other than a BindingExpression, including null, ends here with a
                    // plain Exception.
                    throw new Exception();
                }
                return expression.ParentBinding;
            }
            return base.ConvertTo(context, culture, value, destinationType);
        }
    }
}
