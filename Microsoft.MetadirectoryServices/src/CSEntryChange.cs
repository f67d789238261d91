using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.InteropServices;

namespace Microsoft.MetadirectoryServices
{
    /// <summary>
    /// A change to a connector space object, as imported.
    /// See Microsoft.MetadirectoryServices.Utils.CreateCSEntryChange.
    /// </summary>
    [ComVisible(true)]
    public abstract class CSEntryChange
    {
        /// <summary>
        /// Identifies the change.
        /// </summary>
        public abstract Guid Identifier { get; }

        /// <summary>
        /// The type of change to the object.
        /// </summary>
        public abstract ObjectModificationType ModificationType { get; }

        /// <summary>
        /// The import error, or MAImportError.Success.
        /// </summary>
        public abstract MAImportError ErrorCode { get; }

        /// <summary>
        /// The attribute changes of the object.
        /// </summary>
        public abstract IList<AttributeChange> AttributeChanges { get; }

        [EditorBrowsable(EditorBrowsableState.Never)]
        protected CSEntryChange(){}
    }

    /// <summary>
    /// The result of exporting a change to a connector space object.
    /// See Microsoft.MetadirectoryServices.Utils.CreateCSEntryChangeResult.
    /// </summary>
    [ComVisible(true)]
    public abstract class CSEntryChangeResult
    {
        /// <summary>
        /// Identifies the change that was exported.
        /// </summary>
        public abstract Guid Identifier { get; }

        /// <summary>
        /// The attribute changes of the object.
        /// </summary>
        public abstract IList<AttributeChange> AttributeChanges { get; }

        /// <summary>
        /// The export error, or MAExportError.Success.
        /// </summary>
        public abstract MAExportError ErrorCode { get; }

        /// <summary>
        /// The error name.
        /// </summary>
        public abstract string ErrorName { get; }

        /// <summary>
        /// The error detail.
        /// </summary>
        public abstract string ErrorDetail { get; }

        [EditorBrowsable(EditorBrowsableState.Never)]
        protected CSEntryChangeResult(){}
    }

    /// <summary>
    /// A change to one attribute of a connector space object.
    /// See Microsoft.MetadirectoryServices.Utils.CreateAttributeChange.
    /// </summary>
    [ComVisible(true)]
    public abstract class AttributeChange
    {
        /// <summary>
        /// The attribute name.
        /// </summary>
        public abstract string Name { get; }

        /// <summary>
        /// The type of change to the attribute.
        /// </summary>
        public abstract AttributeModificationType ModificationType { get; }

        /// <summary>
        /// The changes to the attribute's values.
        /// </summary>
        public abstract IList<ValueChange> ValueChanges { get; }

        [EditorBrowsable(EditorBrowsableState.Never)]
        protected AttributeChange(){}
    }

    /// <summary>
    /// An anchor attribute of a connector space object.
    /// See Microsoft.MetadirectoryServices.Utils.CreateAnchorAttribute.
    /// </summary>
    [ComVisible(true)]
    public abstract class AnchorAttribute
    {
        /// <summary>
        /// The attribute name.
        /// </summary>
        public abstract string Name { get; }

        /// <summary>
        /// The data type of the attribute.
        /// </summary>
        public abstract AttributeType DataType { get; }

        /// <summary>
        /// The anchor value.
        /// </summary>
        public abstract object Value { get; }

        [EditorBrowsable(EditorBrowsableState.Never)]
        protected AnchorAttribute(){}
    }
}
