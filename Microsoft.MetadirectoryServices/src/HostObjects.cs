using System.ComponentModel;
using System.Runtime.InteropServices;

namespace Microsoft.MetadirectoryServices
{
    /// <summary>
    /// A collection of attribute values, made by the sync engine.
    /// See Microsoft.MetadirectoryServices.Utils.ValueCollection.
    /// </summary>
    [ComVisible(true)]
    public abstract class ValueCollection
    {
        [EditorBrowsable(EditorBrowsableState.Never)]
        protected ValueCollection(){}
    }

    /// <summary>
    /// A single attribute value, made by the sync engine.
    /// </summary>
    [ComVisible(true)]
    public abstract class Value
    {
        [EditorBrowsable(EditorBrowsableState.Never)]
        protected Value(){}
    }

    /// <summary>
    /// An object in the metaverse. Returned from Microsoft.MetadirectoryServices.Utils.FindMVEntries.
    /// </summary>
    [ComVisible(true)]
    public abstract class MVEntry
    {
        [EditorBrowsable(EditorBrowsableState.Never)]
        protected MVEntry(){}
    }

    /// <summary>
    /// The targeted management agents. Returned from Microsoft.MetadirectoryServices.Utils.MAs.
    /// </summary>
    [ComVisible(true)]
    public abstract class ManagementAgentCollection
    {
        [EditorBrowsable(EditorBrowsableState.Never)]
        protected ManagementAgentCollection(){}
    }

    /// <summary>
    /// The transaction level properties. Returned from Microsoft.MetadirectoryServices.Utils.TransactionProperties.
    /// </summary>
    [ComVisible(true)]
    public abstract class TransactionPropertyCollection
    {
        [EditorBrowsable(EditorBrowsableState.Never)]
        protected TransactionPropertyCollection(){}
    }
}
