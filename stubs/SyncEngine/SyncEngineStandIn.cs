// Stand-in for the sync engine, the host program that loads extensions and hands Utils its
// UtilsServices. It is not the engine: it holds what its caller gives it (metaverse entries, an
// attribute schema, management agent names, transaction properties, a working directory and the
// preview flag) and answers Utils' calls from that, so that they run outside the engine.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Microsoft.MetadirectoryServices;

namespace SyncEngine
{
    /// <summary>
    /// Answers Utils' calls from what it holds, once attached.
    /// </summary>
    public class SyncEngineStandIn : UtilsServices
    {
        private static readonly FieldInfo callbackField =
            typeof(Utils).GetField("scriptHostCallbackService", BindingFlags.NonPublic | BindingFlags.Static);

        public List<StandInMVEntry> MVEntries { get; } = new List<StandInMVEntry>();
        public Dictionary<string, KeyValuePair<AttributeType, bool>> Schema { get; } = new Dictionary<string, KeyValuePair<AttributeType, bool>>();
        public List<string> ManagementAgentNames { get; } = new List<string>();
        public Dictionary<string, object> TransactionProperties { get; } = new Dictionary<string, object>();
        public string WorkingDirectory { get; set; }
        public bool PreviewMode { get; set; }

        /// <summary>
        /// Hands this stand-in to Utils, as the engine does when it loads an extension.
        /// </summary>
        public void Attach()
        {
            callbackField.SetValue(null, this);
        }

        public static void Detach()
        {
            callbackField.SetValue(null, null);
        }

        public StandInMVEntry AddMVEntry(IDictionary<string, object> attributes)
        {
            StandInMVEntry entry = new StandInMVEntry(attributes);
            MVEntries.Add(entry);
            return entry;
        }

        public override ValueCollection MakeValueCollectionFromStringArray(string[] values) { return new StandInValueCollection(values); }
        public override ValueCollection MakeValueCollectionFromIntegerArray(long[] values) { return new StandInValueCollection(values.Cast<object>()); }
        public override ValueCollection MakeValueCollectionFromBinaryArray(object values) { return new StandInValueCollection((byte[][])values); }
        public override ValueCollection MakeValueCollectionFromValue(Value value) { return new StandInValueCollection(new[] { ((StandInValue)value).Content }); }
        public override ValueCollection MakeValueCollectionFromString(string value) { return new StandInValueCollection(new object[] { value }); }
        public override ValueCollection MakeValueCollectionFromInteger(long value) { return new StandInValueCollection(new object[] { value }); }
        public override ValueCollection MakeValueCollectionFromBinary(byte[] value) { return new StandInValueCollection(new object[] { value }); }
        public override ValueCollection MakeValueCollectionFromBoolean(bool value) { return new StandInValueCollection(new object[] { value }); }

        public override MVEntry[] FindMVEntries_Value(string attributeName, Value value, int maxResults, string collationOrder)
        {
            return FindMVEntries(attributeName, ((StandInValue)value).Content, maxResults, collationOrder);
        }

        /// <summary>
        /// The entries whose attribute equals the value, in the order they were added, at most
        /// maxResults when it is above 0. The collation order is not modelled.
        /// </summary>
        public override MVEntry[] FindMVEntries(string attributeName, object value, int maxResults, string collationOrder)
        {
            IEnumerable<StandInMVEntry> found = MVEntries.Where(entry =>
            {
                object held;
                if (!entry.Attributes.TryGetValue(attributeName, out held))
                    return false;
                if (held is byte[] && value is byte[])
                    return Utils.BinaryCompare((byte[])held, (byte[])value) == 0;
                return object.Equals(held, value);
            });
            return (maxResults > 0 ? found.Take(maxResults) : found).ToArray<MVEntry>();
        }

        public override ManagementAgentCollection GetMACollection() { return new StandInManagementAgentCollection(ManagementAgentNames); }
        public override TransactionPropertyCollection GetTransactionPropertyCollection() { return new StandInTransactionPropertyCollection(TransactionProperties); }
        public override string GetWorkingDirectory() { return WorkingDirectory; }
        public override bool IsInPreviewMode() { return PreviewMode; }

        public override void GetAttributeType(string attributeName, out AttributeType type, out bool isMultivalued)
        {
            KeyValuePair<AttributeType, bool> attribute;
            if (!Schema.TryGetValue(attributeName, out attribute))
                throw new ArgumentNullException("attributeName");
            type = attribute.Key;
            isMultivalued = attribute.Value;
        }

        public override object ValueCollection_ToByteArrays(ValueCollection collection)
        {
            throw new NotSupportedException();
        }
    }

    public class StandInValueCollection : ValueCollection
    {
        public StandInValueCollection(IEnumerable<object> values) { Values = values.ToList(); }
        public IList<object> Values { get; }
    }

    public class StandInValue : Value
    {
        public StandInValue(object content) { Content = content; }
        public object Content { get; }
    }

    public class StandInMVEntry : MVEntry
    {
        public StandInMVEntry(IDictionary<string, object> attributes) { Attributes = attributes; }
        public IDictionary<string, object> Attributes { get; }
    }

    public class StandInManagementAgentCollection : ManagementAgentCollection
    {
        public StandInManagementAgentCollection(IList<string> names) { Names = names; }
        public IList<string> Names { get; }
    }

    public class StandInTransactionPropertyCollection : TransactionPropertyCollection
    {
        public StandInTransactionPropertyCollection(IDictionary<string, object> properties) { Properties = properties; }
        public IDictionary<string, object> Properties { get; }
    }
}
