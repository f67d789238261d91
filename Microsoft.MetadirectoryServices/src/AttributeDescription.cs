using System;
using System.ComponentModel;
using System.Collections;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace Microsoft.MetadirectoryServices
{
	/// <summary>
	/// Enumerates a collection of attribute descriptions.
	/// See Microsoft.MetadirectoryServices.AttributeDescription.
	/// </summary>
	[ComVisible(true)]
	public abstract class AttributeDescriptionEnumerator : IEnumerator
	{
		
		/// <summary>
		/// The current attribute description in the collection.
		/// </summary>
		public abstract AttributeDescription Current { get; }

		/// <summary>
		/// Advances the enumerator to the next attribute description in the collection.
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
			protected AttributeDescriptionEnumerator(){}
	}


	/// <summary>
	/// A collection of attribute descriptions.
	/// Returned from Microsoft.MetadirectoryServices.TypeDescription.Attributes.
	/// </summary>
	[ComVisible(true)]
	public abstract class AttributeDescriptionCollection : IEnumerable
	{

		/// <summary>
		/// A count of the number of attribute descriptions in the collection.
		/// </summary>
		/// <value></value>
		public abstract int Count { get; }

		/// <summary>
		/// Returns the attribute description indexed by the provided attribute name.
		/// </summary>
		/// <value></value>
		public abstract AttributeDescription this[string AttributeName] { get; }

		/// <summary>
		/// Returns an AttributeDescriptionEnumerator for the attribute description collection.
		/// </summary>
		/// <returns></returns>
		public abstract AttributeDescriptionEnumerator GetEnumerator();

		#region IEnumerable Members

		/// <summary>
		/// The non-generic enumeration delegates to the typed enumerator so that foreach over
		/// IEnumerable sees the same items.
		/// </summary>
		IEnumerator IEnumerable.GetEnumerator()
		{
			return this.GetEnumerator();
		}
		#endregion

		[EditorBrowsable(EditorBrowsableState.Never)]
			protected AttributeDescriptionCollection(){}

	}

	/// <summary>
	/// Defines an attribute in the connector space. Obtained from an AttributeDescriptionEnumerator.
	/// Obtained from Microsoft.MetadirectoryServices.TypeDescription.Attributes. 
	/// </summary>
	[ComVisible(true)]
	public abstract class AttributeDescription
	{

		/// <summary>
		/// Attribute name in the connector space schema.
		/// </summary>
		/// <value></value>
		public abstract string Name { get; }

		/// <summary>
		/// Whether the attribute is multivalued in the connector space schema.
		/// </summary>
		/// <value></value>
		public abstract bool IsMultiValued { get; }

		/// <summary>
		/// Whether the attribute is an anchor field in the connector space schema.
		/// </summary>
		/// <value></value>
		public abstract bool IsAnchor { get; }

		/// <summary>
		/// Data type of the attribute in the connector space schema.
		/// </summary>
		/// <value></value>
		public abstract AttributeType DataType { get; }

		[EditorBrowsable(EditorBrowsableState.Never)]
			protected AttributeDescription(){}
	}

}
