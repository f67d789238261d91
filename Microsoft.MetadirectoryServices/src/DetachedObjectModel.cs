/*
 * Concrete forms of the abstract change, result and anchor types that store their constructor
 * arguments and return them unchanged from the property overrides, plus a collection of results
 * looked up by identifier. Nothing is checked or copied: a null stays null, and a list passed in
 * is the same instance the property later returns, so changes the caller makes to it afterwards
 * show through. Each field is assigned only in its constructor, so an object's values stay fixed
 * once built, apart from the contents of the lists it shares.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace Microsoft.MetadirectoryServices.DetachedObjectModel
{
    /// <summary>
    /// A CSEntryChange made without the sync engine; it holds what it is given.
    /// </summary>
    internal class CSEntryChangeDetached : CSEntryChange
    {
        private Guid m_identifier;
        private ObjectModificationType m_modificationType;
        private MAImportError m_errorCode;
        private IList<AttributeChange> m_attributeChanges;

        /// <summary>
        /// No argument is validated; a null attributeChanges is kept and returned as null rather
        /// than as an empty list.
        /// </summary>
        internal CSEntryChangeDetached(Guid identifier, ObjectModificationType modificationType, MAImportError errorCode, IList<AttributeChange> attributeChanges)
        {
            m_identifier = identifier;
            m_modificationType = modificationType;
            m_errorCode = errorCode;
            m_attributeChanges = attributeChanges;
        }

        public override Guid Identifier { get { return m_identifier; } }
        public override ObjectModificationType ModificationType { get { return m_modificationType; } }
        public override MAImportError ErrorCode { get { return m_errorCode; } }
        /// <summary>
        /// This returns the caller's own list, so an edit made through either reference is seen by
        /// both.
        /// </summary>
        public override IList<AttributeChange> AttributeChanges { get { return m_attributeChanges; } }
    }

    /// <summary>
    /// A CSEntryChangeResult made without the sync engine; it holds what it is given.
    /// </summary>
    internal class CSEntryChangeResultDetached : CSEntryChangeResult
    {
        private Guid m_identifier;
        private IList<AttributeChange> m_attributeChanges;
        private MAExportError m_errorCode;
        private string m_errorName;
        private string m_errorDetail;

        /// <summary>
        /// errorName and errorDetail may be null; they are stored as given.
        /// </summary>
        internal CSEntryChangeResultDetached(Guid identifier, IList<AttributeChange> attributeChanges, MAExportError errorCode, string errorName, string errorDetail)
        {
            m_identifier = identifier;
            m_attributeChanges = attributeChanges;
            m_errorCode = errorCode;
            m_errorName = errorName;
            m_errorDetail = errorDetail;
        }

        public override Guid Identifier { get { return m_identifier; } }
        public override IList<AttributeChange> AttributeChanges { get { return m_attributeChanges; } }
        public override MAExportError ErrorCode { get { return m_errorCode; } }
        public override string ErrorName { get { return m_errorName; } }
        public override string ErrorDetail { get { return m_errorDetail; } }
    }

    /// <summary>
    /// CSEntryChangeResults keyed by their identifier.
    /// </summary>
    internal class CSEntryChangeResultKeyedCollectionDetached : KeyedCollection<Guid, CSEntryChangeResult>
    {
        /// <summary>
        /// KeyedCollection calls this on each insert to index the item, so results are found by
        /// their Identifier. Two results with the same Identifier make Add throw ArgumentException.
        /// Because Guid is a struct the key is never null, and the indexed key stays valid because
        /// a detached result's Identifier never changes. A null item fails here with
        /// NullReferenceException.
        /// </summary>
        protected override Guid GetKeyForItem(CSEntryChangeResult item)
        {
            return item.Identifier;
        }
    }

    /// <summary>
    /// An AttributeChange made without the sync engine; it holds what it is given.
    /// </summary>
    internal class AttributeChangeDetached : AttributeChange
    {
        private string m_name;
        private AttributeModificationType m_modificationType;
        private IList<ValueChange> m_valueChanges;

        /// <summary>
        /// Neither name nor the value change list is checked, and the list is kept by reference.
        /// </summary>
        internal AttributeChangeDetached(string name, AttributeModificationType modificationType, IList<ValueChange> valueChanges)
        {
            m_name = name;
            m_modificationType = modificationType;
            m_valueChanges = valueChanges;
        }

        public override string Name { get { return m_name; } }
        public override AttributeModificationType ModificationType { get { return m_modificationType; } }
        public override IList<ValueChange> ValueChanges { get { return m_valueChanges; } }
    }

    /// <summary>
    /// An AnchorAttribute made without the sync engine; it holds what it is given.
    /// </summary>
    internal class AnchorAttributeDetached : AnchorAttribute
    {
        private string m_name;
        private AttributeType m_dataType;
        private object m_value;

        /// <summary>
        /// value is kept as the boxed object it arrives as; a long 7 stays a long, and dataType is
        /// not derived from it.
        /// </summary>
        internal AnchorAttributeDetached(string name, AttributeType dataType, object value)
        {
            m_name = name;
            m_dataType = dataType;
            m_value = value;
        }

        public override string Name { get { return m_name; } }
        public override AttributeType DataType { get { return m_dataType; } }
        public override object Value { get { return m_value; } }
    }
}
