using System;
using System.ComponentModel;
using System.Collections;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace Microsoft.MetadirectoryServices
{
    /// <summary>
    /// Enumerates a collection of type descriptions.
    /// See Microsoft.MetadirectoryServices.TypeDescription.
    /// </summary>
    [ComVisible(true)]
    public abstract class TypeDescriptionEnumerator : IEnumerator
    {

        /// <summary>
        /// The current type description in the collection.
        /// </summary>
        public abstract TypeDescription Current { get; }

        /// <summary>
        /// Advances the enumerator to the next type description in the collection.
        /// Returns true if the enumerator was successfully advanced, false otherwise.
        /// </summary>
        /// <returns></returns>
        public abstract bool MoveNext();

        /// <summary>
        /// Resets the enumerator.  Once called, the enumerator position is prior to the first element in the collection.
        /// </summary>
        public abstract void Reset();

        #region IEnumerator Members
        /// <summary>
        /// The non-generic interface returns the same typed Current.
        /// </summary>
        object IEnumerator.Current { get { return this.Current; } }

        #endregion

        [EditorBrowsable(EditorBrowsableState.Never)]
            protected TypeDescriptionEnumerator(){}
    }


    /// <summary>
    /// A collection of object definitions.
    /// Returned from Microsoft.MetadirectoryServices.Schema.Types.
    /// </summary>
    [ComVisible(true)]
    public abstract class TypeDescriptionCollection : IEnumerable
    {

        /// <summary>
        /// A count of the number of object definitions in the collection.
        /// </summary>
        /// <value></value>
        public abstract int Count { get; }

        /// <summary>
        /// Returns the object definition indexed by the provided object name.
        /// </summary>
        /// <value></value>
        public abstract TypeDescription this[string TypeName] { get; }

        /// <summary>
        /// Returns an TypeDescriptionEnumerator for the type description collection.
        /// </summary>
        /// <returns></returns>
        public abstract TypeDescriptionEnumerator GetEnumerator();

        #region IEnumerable Members

        /// <summary>
        /// Delegates to the typed GetEnumerator.
        /// </summary>
        IEnumerator IEnumerable.GetEnumerator()
        {
            return this.GetEnumerator();
        }
        #endregion

        /// <summary>
        /// A service-provided ChangeType attribute definition.  Null if the MA does not
        ///     import ChangeType.
        ///     MA authors should use the property to determine whether ChangeType is supported
        ///     and the property to detemine the name of the attribute.
        /// </summary>
        public abstract ChangeTypeDescription ChangeType { get; }

        /// <summary>
        /// A service-provided ObjectType attribute name.  MA authors should use this property
        ///     to determine the name of the attribute.
        /// </summary>
        public abstract string ObjectTypeAttributeName { get; }

        [EditorBrowsable(EditorBrowsableState.Never)]
            protected TypeDescriptionCollection(){}
    }

    /// <summary>
    /// Defines an object in the connector space. Obtained from Microsoft.MetadirectoryServices.TypeDescriptionEnumerator.
    /// Obtained from Microsoft.MetadirectoryServices.TypeDescriptionCollection.
    /// </summary>
    [ComVisible(true)]
    public abstract class TypeDescription
    {

        /// <summary>
        /// Object type name in the connector space schema.
        /// </summary>
        /// <value></value>
        public abstract string Name { get; }

        /// <summary>
        /// Attributes for this object type in the connector space schema.
        /// </summary>
        /// <value></value>
        public abstract AttributeDescriptionCollection Attributes { get; }

        /// <summary>
        /// Anchor attributes for this type in the connector space schema.
        /// </summary>
        /// <value></value>
        public abstract Microsoft.MetadirectoryServices.AttributeDescriptionCollection AnchorAttributes { get; }

        [EditorBrowsable(EditorBrowsableState.Never)]
            protected TypeDescription(){}
    }

    /// <summary>
    /// Identifies service-provided attributes for modifications to a concrete
    /// object type. Instance is obtained from Microsoft.MetadirectoryServices.TypeDescriptionCollection.
    /// </summary>
    [Serializable]
    [ComVisible(true)]
    public abstract class ChangeTypeDescription
    {

        /// <summary>
        /// Attribute name for modifications.
        /// </summary>
        /// <value></value>
        public abstract string AttributeName { get; }

        /// <summary>
        /// Change attribute value for adding objects.
        /// </summary>
        /// <value></value>
        public abstract string Add { get; }

        /// <summary>
        /// Change attribute value for modifying objects.
        /// </summary>
        /// <value></value>
        public abstract string Modify { get; }

        /// <summary>
        /// Change attribute value for deleting objects.
        /// </summary>
        /// <value></value>
        public abstract string Delete { get; }

        [EditorBrowsable(EditorBrowsableState.Never)]
            protected ChangeTypeDescription(){}
    }
}
