using System.Runtime.InteropServices;
using System.ComponentModel;

using System.Runtime.Serialization.Formatters;

using System.Xml.Serialization;
using System.Runtime.Remoting.Lifetime;
using System.Runtime;
using System.Runtime.InteropServices.ComTypes;

namespace Microsoft.MetadirectoryServices
{
    /// <summary>
    /// Containts attribute value and change information to be applied to the CSEntry.
    /// </summary>
    [ComVisible(true)]
    public class ValueChange
    {
        private object m_value;
        private ValueModificationType m_valueModificationType;

        /// <summary>
        /// Creates a new instance of a ValueChange.
        /// </summary>
        /// <param name="value">The value referenced.</param>
        /// <param name="valueModificationType">The type of change.</param>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public ValueChange(object value, ValueModificationType valueModificationType)
        {
            m_value = value;
            m_valueModificationType = valueModificationType;
        }

        /// <summary>
        /// The value referenced in the change.
        /// </summary>
        /// <value>
        /// The object in this change's value.
        /// </value>
        public object Value
        {
            get
            {
                return m_value;
            }
        }

        /// <summary>
        /// The type of change.
        /// </summary>
        /// <value>A Microsoft.MetadirectoryServices.ValueModificationType enumeration indicating the type
        /// of change.
        /// </value>
        public ValueModificationType ModificationType
        {
            get
            {
                return m_valueModificationType;
            }
        }

        /// <summary>
        /// Creates a ValueChange with the type ValueModificationType.Add and the specified value.
        /// </summary>
        /// <param name="value"></param>
        /// <returns>A Microsoft.MetadirectoryServices.ValueChange with the type ValueModificationType.Add</returns>
        public static ValueChange CreateValueAdd(object value)
        {
            // Shorthand for the constructor with the Add modification type.
            return new Microsoft.MetadirectoryServices.ValueChange(value, ValueModificationType.Add);
        }

        /// <summary>
        /// Creates a ValueChange with the type ValueModificationType.Delete and the specified value.
        /// </summary>
        /// <param name="value"></param>
        /// <returns>A Microsoft.MetadirectoryServices.ValueChange with the type ValueModificationType.Delete</returns>
        public static ValueChange CreateValueDelete(object value)
        {
            return new Microsoft.MetadirectoryServices.ValueChange(value, ValueModificationType.Delete);
        }
    }

    /// <summary>
    /// This class defines static public helper functions used through Extensible Connectivity development.
    /// </summary>
    [ComVisible(true)]
    public static class ValueChangeFactory
    {
        /// <summary>
        /// Creates a <see cref="ValueChange"/> class instance based on the given <paramref name="value"/> and <paramref name="modificationType"/>.
        /// </summary>
        /// <param name="value">The value to apply in the attribute change.</param>
        /// <param name="modificationType">The value modification type.</param>
        /// <returns>A <see cref="ValueChange"/> class instance.</returns>
        public static ValueChange CreateValueChange(object value, ValueModificationType modificationType)
        {
            // Same as the public constructor, so there is no validation of the value or the type.
            return new ValueChange(value, modificationType);
        }
    }

}
