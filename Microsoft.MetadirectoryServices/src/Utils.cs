using System;
using System.ComponentModel;
using System.Runtime.InteropServices;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Runtime.CompilerServices;
using Microsoft.MetadirectoryServices.DetachedObjectModel;

namespace Microsoft.MetadirectoryServices
{
    /// <summary>
    /// This class defines static public helper functions used through Extensible Connectivity development.
    /// </summary>
    [ComVisible(true)]
    public abstract class Utils
    {
        /// <summary>
        /// Revision passed to both SDDL conversions; the Windows SDDL functions accept only this
        /// revision.
        /// </summary>
        private const int SDDL_REVISION_1 = 1;
        private const int OWNER_SECURITY_INFORMATION = 0x00000001;
        private const int GROUP_SECURITY_INFORMATION = 0x00000002;
        private const int DACL_SECURITY_INFORMATION = 0x00000004;
        private const int SACL_SECURITY_INFORMATION = 0x00000008;
        /// <summary>
        /// Owner, group, DACL and SACL flags combined, so ConvertSecurityDescriptorToString asks
        /// for every part of the descriptor (0x1 | 0x2 | 0x4 | 0x8 = 0xF).
        /// </summary>
        private const int ALL_SECURITY_INFORMATION =
            OWNER_SECURITY_INFORMATION | GROUP_SECURITY_INFORMATION |
            DACL_SECURITY_INFORMATION | SACL_SECURITY_INFORMATION;

        /// <summary>
        /// Stays null until the host assigns it, and every member that goes through
        /// ScriptHostCallbackService throws while it is null.
        /// </summary>
        private static UtilsServices scriptHostCallbackService = null;

        /// <summary>
        /// These names are compared with Type.Name in IsTypeCompatible, so they must match the CLR
        /// short type names exactly, for example "Byte[]" for byte arrays.
        /// </summary>
        private static string valueTypeString = "String";
        private static string valueTypeInt16 = "Int16";
        private static string valueTypeInt32 = "Int32";
        private static string valueTypeInt64 = "Int64";
        private static string valueTypeByteArray = "Byte[]";
        private static string valueTypeBoolean = "Boolean";

        /// <summary>
        /// Returned by GetAttributeTypeName. Reference deliberately maps to the same "String" name
        /// as String.
        /// </summary>
        private static string attributeTypeString = "String";
        private static string attributeTypeReference = "String";
        private static string attributeTypeInteger = "Integer";
        private static string attributeTypeBinary = "Binary";
        private static string attributeTypeBoolean = "Boolean";

        /// <summary>
        /// Gate for every call that needs the host. Outside the sync engine it throws
        /// ApplicationException instead of returning null.
        /// </summary>
        internal static UtilsServices ScriptHostCallbackService
        {
            get
            {
                if (scriptHostCallbackService == null)
                {
                    throw new ApplicationException("Sync Engine is not initialized. This method can only be executed when running whithin Sync Engine.");
                }
                return scriptHostCallbackService;
            }
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        protected Utils()
        {
        }

        /// <summary>
        /// Given an array of string values, creates a Microsoft.MetadirectoryServices.ValueCollection object.
        /// </summary>
        /// <param name="values">array of string values used to populate the Microsoft.MetadirectoryServices.ValueCollection.</param>
        /// <returns>The Microsoft.MetadirectoryServices.ValueCollection.</returns>
        public static ValueCollection ValueCollection(string[] values)
        {
            // All ValueCollection overloads forward to the host service, so none of them work in a
            // bare unit test.
            return ScriptHostCallbackService.MakeValueCollectionFromStringArray(values);
        }

        /// <summary>
        /// Given an array of long values, creates a Microsoft.MetadirectoryServices.ValueCollection object.
        /// </summary>
        /// <param name="values">array of long values used to populate the Microsoft.MetadirectoryServices.ValueCollection.</param>
        /// <returns>The Microsoft.MetadirectoryServices.ValueCollection.</returns>
        public static ValueCollection ValueCollection(long[] values)
        {
            return ScriptHostCallbackService.MakeValueCollectionFromIntegerArray(values);
        }

        /// <summary>
        /// Given an array of arrays of byte values, creates a Microsoft.MetadirectoryServices.ValueCollection object.
        /// </summary>
        /// <param name="values">array of arrays of byte values used to populate the Microsoft.MetadirectoryServices.ValueCollection.</param>
        /// <returns>The Microsoft.MetadirectoryServices.ValueCollection.</returns>
        [CLSCompliant(false)]
        public static ValueCollection ValueCollection(byte[][] values)
        {
            // The byte[][] is passed as object because the service signature takes object for this
            // one overload.
            return ScriptHostCallbackService.MakeValueCollectionFromBinaryArray(values);
        }

        /// <summary>
        /// Given a single object value, created a Microsoft.MetadirectoryServices.ValueCollection that contains that object.
        /// </summary>
        /// <param name="value">object used to value of the new collection.</param>
        /// <returns>The Microsoft.MetadirectoryServices.ValueCollection.</returns>
        public static ValueCollection ValueCollection(Value value)
        {
            return ScriptHostCallbackService.MakeValueCollectionFromValue(value);
        }

        /// <summary>
        /// Given a single string value, created a Microsoft.MetadirectoryServices.ValueCollection that contains that string value.
        /// </summary>
        /// <param name="value">string value used to value of the new collection.</param>
        /// <returns>The Microsoft.MetadirectoryServices.ValueCollection.</returns>
        public static ValueCollection ValueCollection(string value)
        {
            return ScriptHostCallbackService.MakeValueCollectionFromString(value);
        }

        /// <summary>
        /// Given a single long value, created a Microsoft.MetadirectoryServices.ValueCollection that contains that long value.
        /// </summary>
        /// <param name="value">long value used to value of the new collection.</param>
        /// <returns>The Microsoft.MetadirectoryServices.ValueCollection.</returns>
        public static ValueCollection ValueCollection(long value)
        {
            return ScriptHostCallbackService.MakeValueCollectionFromInteger(value);
        }

        /// <summary>
        /// Given a single byte array value, created a Microsoft.MetadirectoryServices.ValueCollection that contains that byte array value.
        /// </summary>
        /// <param name="value">byte array value used to value of the new collection.</param>
        /// <returns>The Microsoft.MetadirectoryServices.ValueCollection.</returns>
        public static ValueCollection ValueCollection(byte[] value)
        {
            return ScriptHostCallbackService.MakeValueCollectionFromBinary(value);
        }

        /// <summary>
        /// Given a single boolean value, created a Microsoft.MetadirectoryServices.ValueCollection that contains that boolean value.
        /// </summary>
        /// <param name="value">boolean value used to value of the new collection.</param>
        /// <returns>The Microsoft.MetadirectoryServices.ValueCollection.</returns>
        public static ValueCollection ValueCollection(bool value)
        {
            return ScriptHostCallbackService.MakeValueCollectionFromBoolean(value);
        }

        /// <summary>
        /// Finds Metaverse entries including migrated objects where the attribute is equal to the given value.
        /// </summary>
        /// <param name="attributeName"></param>
        /// <param name="value">search object value</param>
        /// <param name="maxResults">maximum number of results to be returned</param>
        /// <returns>If no objects were found an empty array is passed. Throws Microsoft.MetadirectoryServices.ObjectCantBeSearchedException</returns>
        public static MVEntry[] FindMVEntries(string attributeName, Value value, int maxResults)
        {
            // A positive limit is required here because the overloads without maxResults pass 0 to
            // the service, and 0 stands for no limit.
            if (maxResults <= 0)
                throw new ArgumentOutOfRangeException("maxResults");

            // Null collation is passed so that the host's default ordering applies.
            return ScriptHostCallbackService.FindMVEntries_Value( attributeName, value, maxResults, null );
        }

        /// <summary>
        /// Finds Metaverse entries including migrated objects where the attribute is equal to the given value. 
        /// </summary>
        /// <param name="attributeName"></param>
        /// <param name="value"></param>
        /// <param name="maxResults">maximum number of results to be returned</param>
        /// <returns> If no objects were found an empty array is passed. Throws Microsoft.MetadirectoryServices.ObjectCantBeSearchedException</returns>
        public static MVEntry[] FindMVEntries(string attributeName, string value, int maxResults)
        {
            if (maxResults <= 0)
                throw new ArgumentOutOfRangeException("maxResults");

            return ScriptHostCallbackService.FindMVEntries( attributeName, value, maxResults, null );
        }

        /// <summary>
        /// Finds Metaverse entries including migrated objects where the attribute is equal to the given value. 
        /// </summary>
        /// <param name="attributeName"></param>
        /// <param name="value"></param>
        /// <param name="maxResults">maximum number of results to be returned</param>
        /// <returns> If no objects were found an empty array is passed. Throws Microsoft.MetadirectoryServices.ObjectCantBeSearchedException</returns>
        public static MVEntry[] FindMVEntries(string attributeName, long value, int maxResults)
        {
            if (maxResults <= 0)
                throw new ArgumentOutOfRangeException("maxResults");

            return ScriptHostCallbackService.FindMVEntries( attributeName, value, maxResults, null );
        }

        /// <summary>
        /// Finds Metaverse entries including migrated objects where the attribute is equal to the given value. 
        /// </summary>
        /// <param name="attributeName"></param>
        /// <param name="value"></param>
        /// <param name="maxResults">maximum number of results to be returned</param>
        /// <returns> If no objects were found an empty array is passed. Throws Microsoft.MetadirectoryServices.ObjectCantBeSearchedException</returns>
        public static MVEntry[] FindMVEntries(string attributeName, byte[] value, int maxResults)
        {
            if (maxResults <= 0)
                throw new ArgumentOutOfRangeException("maxResults");

            return ScriptHostCallbackService.FindMVEntries(attributeName, value, maxResults, null);
        }

        /// <summary>
        /// Finds Metaverse entries including migrated objects where the attribute is equal to the given value. 
        /// </summary>
        /// <param name="attributeName"></param>
        /// <param name="value"></param>
        /// <param name="maxResults">maximum number of results to be returned</param>
        /// <returns> If no objects were found an empty array is passed. Throws Microsoft.MetadirectoryServices.ObjectCantBeSearchedException</returns>
        public static MVEntry[] FindMVEntries(string attributeName, bool value, int maxResults)
        {
            if (maxResults <= 0)
                throw new ArgumentOutOfRangeException("maxResults");

            return ScriptHostCallbackService.FindMVEntries(attributeName, value, maxResults, null);
        }

        /// <summary>
        /// Finds Metaverse entries including migrated objects where the attribute is equal to the given value. 
        /// </summary>
        /// <param name="attributeName"></param>
        /// <param name="value"></param>
        /// <returns> If no objects were found an empty array is passed. Throws Microsoft.MetadirectoryServices.ObjectCantBeSearchedException</returns>
        public static MVEntry[] FindMVEntries(string attributeName, Value value)
        {
            // 0 means no result limit; callers cannot pass 0 through the public overloads that
            // take maxResults.
            return ScriptHostCallbackService.FindMVEntries_Value(attributeName, value, 0, null);
        }

        /// <summary>
        /// Finds Metaverse entries including migrated objects where the attribute is equal to the given value. 
        /// </summary>
        /// <param name="attributeName"></param>
        /// <param name="value"></param>
        /// <returns> If no objects were found an empty array is passed. Throws Microsoft.MetadirectoryServices.ObjectCantBeSearchedException</returns>
        public static MVEntry[] FindMVEntries(string attributeName, string value)
        {
            return ScriptHostCallbackService.FindMVEntries( attributeName, value, 0, null );
        }

        /// <summary>
        /// Finds Metaverse entries including migrated objects where the attribute is equal to the given value. 
        /// </summary>
        /// <param name="attributeName"></param>
        /// <param name="value"></param>
        /// <returns> If no objects were found an empty array is passed. Throws Microsoft.MetadirectoryServices.ObjectCantBeSearchedException</returns>
        public static MVEntry[] FindMVEntries(string attributeName, long value)
        {
            return ScriptHostCallbackService.FindMVEntries( attributeName, value, 0, null );
        }

        /// <summary>
        /// Finds Metaverse entries including migrated objects where the attribute is equal to the given value. 
        /// </summary>
        /// <param name="attributeName"></param>
        /// <param name="value"></param>
        /// <returns> If no objects were found an empty array is passed. Throws Microsoft.MetadirectoryServices.ObjectCantBeSearchedException</returns>
        public static MVEntry[] FindMVEntries(string attributeName, byte[] value)
        {
            return ScriptHostCallbackService.FindMVEntries(attributeName, value, 0, null);
        }

        /// <summary>
        /// Finds Metaverse entries including migrated objects where the attribute is equal to the given value. 
        /// </summary>
        /// <param name="attributeName"></param>
        /// <param name="value"></param>
        /// <returns> If no objects were found an empty array is passed. Throws Microsoft.MetadirectoryServices.ObjectCantBeSearchedException</returns>
        public static MVEntry[] FindMVEntries(string attributeName, bool value)
        {
            return ScriptHostCallbackService.FindMVEntries(attributeName, value, 0, null);
        }

        /// <summary>
        /// Finds Metaverse entries including migrated objects where the attribute is equal to the given value. 
        /// </summary>
        /// <param name="attributeName"></param>
        /// <param name="value"></param>
        /// <param name="maxResults">maximum number of results to be returned</param>
        /// <param name="collationOrder"></param>
        /// <returns> If no objects were found an empty array is passed. Throws Microsoft.MetadirectoryServices.ObjectCantBeSearchedException</returns>
        public static MVEntry[] FindMVEntries(string attributeName, Value value, int maxResults, string collationOrder)
        {
            if (maxResults <= 0)
                throw new ArgumentOutOfRangeException("maxResults");

            // The collation overloads reject null, because null is the value the other overloads
            // use to ask for the default collation.
            if (collationOrder == null)
                throw new ArgumentNullException("collationOrder");

            return ScriptHostCallbackService.FindMVEntries_Value( attributeName, value, maxResults, collationOrder );
        }

        /// <summary>
        /// Finds Metaverse entries including migrated objects where the attribute is equal to the given value. 
        /// </summary>
        /// <param name="attributeName"></param>
        /// <param name="value"></param>
        /// <param name="maxResults">maximum number of results to be returned</param>
        /// <param name="collationOrder"></param>
        /// <returns> If no objects were found an empty array is passed. Throws Microsoft.MetadirectoryServices.ObjectCantBeSearchedException</returns>
        public static MVEntry[] FindMVEntries(string attributeName, string value, int maxResults, string collationOrder)
        {
            if (maxResults <= 0)
                throw new ArgumentOutOfRangeException("maxResults");

            if (collationOrder == null)
                throw new ArgumentNullException("collationOrder");

            return ScriptHostCallbackService.FindMVEntries(attributeName, value, maxResults, collationOrder);
        }

        /// <summary>
        /// Finds Metaverse entries including migrated objects where the attribute is equal to the given value. 
        /// </summary>
        /// <param name="attributeName"></param>
        /// <param name="value"></param>
        /// <param name="collationOrder"></param>
        /// <returns> If no objects were found an empty array is passed. Throws Microsoft.MetadirectoryServices.ObjectCantBeSearchedException</returns>
        public static MVEntry[] FindMVEntries(string attributeName, Value value, string collationOrder)
        {
            if (collationOrder == null)
                throw new ArgumentNullException("collationOrder");

            // Unbounded search that uses the collation given by the caller.
            return ScriptHostCallbackService.FindMVEntries_Value(attributeName, value, 0, collationOrder);
        }

        /// <summary>
        /// Finds Metaverse entries including migrated objects where the attribute is equal to the given value. 
        /// </summary>
        /// <param name="attributeName"></param>
        /// <param name="value"></param>
        /// <param name="collationOrder"></param>
        /// <returns> If no objects were found an empty array is passed. Throws Microsoft.MetadirectoryServices.ObjectCantBeSearchedException</returns>
        public static MVEntry[] FindMVEntries(string attributeName, string value, string collationOrder)
        {
            if (collationOrder == null)
                throw new ArgumentNullException("collationOrder");

            return ScriptHostCallbackService.FindMVEntries(attributeName, value, 0, collationOrder );
        }

        /// <summary>
        /// Returns the set of targeted ManagementAgents and their configuration parameters that are specified in the Script Execution Blade.
        /// </summary>
        /// <value>
        /// ManagementAgentCollection The targeted ManagementAgents and their configuration parameters.
        /// </value>
        public static ManagementAgentCollection MAs
        {
            get
            {
                return ScriptHostCallbackService.GetMACollection();
            }
        }

        /// <summary>
        /// Returns the transaction level properties.
        /// </summary>
        /// <value>
        /// Returns the transaction level properties.
        /// </value>
        public static TransactionPropertyCollection TransactionProperties
        {
            get
            {
                return ScriptHostCallbackService.GetTransactionPropertyCollection();
            }
        }

        /// <summary>
        /// The full path to where ECMAs go to read and write auxillary data.
        /// </summary>
        /// <value>
        /// String value containing fully qualified path where ECMA can read and write files.
        /// </value>
        public static string WorkingDirectory
        {
            get
            {
                return ScriptHostCallbackService.GetWorkingDirectory();
            }
        }

        /// <summary>
        /// The full path to where ECMA extensibility assemblies are located.
        /// </summary>
        /// <value>String value containing fully qualified path where the assemblies are located.
        /// </value>
        public static string ExtensionsDirectory
        {
            get
            {
                // This is read from the AppDomain setup and not from the host service, so unlike
                // most members here it does not throw outside the sync engine.
                return AppDomain.CurrentDomain.SetupInformation.ShadowCopyDirectories;
            }
        }

        /// <summary>
        /// Provides information on whether this Management Agent is running with the "Preview results" flag on.
        /// During a prieview run, we execute all code, but do not commit the database changes. ECMAs can use this
        /// to avoid committing changes to any system that would be unexpected.
        /// </summary>
        /// <value>
        /// True or False.
        /// </value>
        /// <returns>
        /// Returns "True" if the Management Agent is running in preview mode, otherwise "False".
        /// </returns>
        public static bool InPreviewMode
        {
            get
            {
                return ScriptHostCallbackService.IsInPreviewMode();
            }
        }

        /// <summary>
        /// Allocates a CSEntryChange object without having to hostload.  Used typically in
        ///     unit testing.
        /// </summary>
        /// <returns>
        /// The CSEntryChange object.
        /// </returns>
        public static CSEntryChange CreateCSEntryChange()
        {
            // The change gets a fresh random identifier and Unconfigured modification type, and
            // needs no host, so it is usable in tests.
            return new CSEntryChangeDetached(Guid.NewGuid(), ObjectModificationType.Unconfigured, MAImportError.Success, null);
        }

        /// <summary>
        /// Allocates a CSEntryChangeResult object without having to hostload.  Used typically in
        ///     unit testing.
        /// </summary>
        /// <param name="identifier">
        /// Represents the anchor by which the object was matched by the connector
        ///     space.
        /// </param>
        /// <param name="attributeChanges">
        /// Attribute Changes for this csentry change.
        /// </param>
        /// <param name="errorCode">An MA Export Error or MAExportError.Success</param>
        /// <returns>
        /// An Microsoft.MetadirectoryServices.CSEntryChangeResult object.
        /// </returns>
        public static CSEntryChangeResult CreateCSEntryChangeResult(Guid identifier, IList<AttributeChange> attributeChanges, MAExportError errorCode)
        {
            // Error name and detail are null in this overload.
            return new CSEntryChangeResultDetached(identifier, attributeChanges, errorCode, null, null);
        }

        /// <summary>
        /// Allocates a CSEntryChangeResult object without having to hostload.  Used typically in
        ///     unit testing.
        /// </summary>
        /// <param name="identifier">
        /// Represents the anchor by which the object was matched by the connector
        ///     space.
        /// </param>
        /// <param name="attributeChanges">
        /// Attribute Changes for this csentry change.
        /// </param>
        /// <param name="errorCode">An MA Export Error or MAExportError.Success</param>
        /// <param name="errorName">The error name.</param>
        /// <param name="errorDetail">The error detail.</param>
        /// <returns>
        /// An Microsoft.MetadirectoryServices.CSEntryChangeResult object.
        /// </returns>
        public static CSEntryChangeResult CreateCSEntryChangeResult(Guid identifier, IList<AttributeChange> attributeChanges, MAExportError errorCode, string errorName, string errorDetail)
        {
            return new CSEntryChangeResultDetached(identifier, attributeChanges, errorCode, errorName, errorDetail);
        }

        /// <summary>
        /// Allocates a CSEntryChangeResultCollection object without having to hostload.  Used typically for unit testing.
        /// </summary>
        /// <returns>
        /// An System.Collections.KeyedCollection object.
        /// </returns>
        public static KeyedCollection<Guid, CSEntryChangeResult> CreateCSEntryChangeResultCollection()
        {
            return new CSEntryChangeResultKeyedCollectionDetached();
        }
        
        /// <summary>
        /// Allocates a AnchorAttribute object without having to hostload.  Used typically in
        ///     unit testing.
        /// </summary>
        /// <param name="attributeName">
        /// An attribute name.
        /// </param>
        /// <param name="value">
        /// Attribute value.
        /// </param>
        /// <returns>
        /// An Microsoft.MetadirectoryServices.AnchorAttribute object.
        /// </returns>
        public static AnchorAttribute CreateAnchorAttribute(string attributeName, object value)
        {
            // The anchor type is left Undefined because no schema is available without the host.
            return new AnchorAttributeDetached(attributeName, AttributeType.Undefined, value);
        }

        /// <summary>
        /// Allocates a AttributeChange object without having to hostload.  Used typically in
        ///     unit testing.
        /// </summary>
        /// <param name="attributeChange">
        /// An attribute name.
        /// </param>
        /// <param name="attributeModificationType">An attribute modification type.</param>
        /// <returns>An Microsoft.MetadirectoryServices.AttributeChange object.
        /// </returns>
        public static AttributeChange CreateAttributeChange( string attributeChange, AttributeModificationType attributeModificationType )
        {
            // Starts with a null value-change list; the parameter holds the attribute name despite
            // its name.
            return new AttributeChangeDetached( attributeChange, attributeModificationType, null );
        }

        /// <summary>
        /// Determines the type (integer, string, etc.) and whether the attribute is multi valued, given the attribute name.
        /// Throws ArgumentNullException if the attribute does not exist.
        /// </summary>
        /// <param name="attributeName">The name of the attribute name to look up.</param>
        /// <param name="type">Returns, AttributeType</param>
        /// <param name="isMultivalued">Returns a Boolean indicating whether the attribute is multivalued.</param>
        public static void GetAttributeType( string attributeName, out AttributeType type, out bool isMultivalued )
        {
            Utils.ScriptHostCallbackService.GetAttributeType( attributeName, out type, out isMultivalued );
        }

        /// <summary>
        /// Converts a binary security Id (SID) to a string SID (S-1-...)
        /// </summary>
        /// <param name="sid">Binary value of the security Id</param>
        /// <returns>String version of the SID</returns>
        public static string ConvertSidToString(byte[] sid)
        {
            // Starts as zero so that the finally block can free it even when conversion fails
            // before allocation.
            IntPtr pStringSid = IntPtr.Zero;
            try
            {
                if (sid == null)
                    throw new ArgumentNullException("sid");
                // Win32Exception with no arguments picks up the last Win32 error, which
                // SetLastError = true on the import preserves.
                if (!ConvertSidToStringSid(sid, ref pStringSid))
                    throw new Win32Exception();
                
                return Marshal.PtrToStringUni(pStringSid);
            }
            finally
            {
                // The native string is allocated by the OS with LocalAlloc and must be released
                // with LocalFree after it has been copied into a managed string.
                LocalFree(pStringSid);
            }
        }

        /// <summary>
        /// Converts a string format SID (S-1-..) to binary format
        /// </summary>
        /// <param name="textSid">The string version of a SID</param>
        /// <returns>A binary representation of the SID</returns>
        public static byte[] ConvertStringToSid(string textSid)
        {
            IntPtr pSid = IntPtr.Zero;
            int iSid;
            byte[] bSid;
            try
            {
                if (textSid == null)
                    throw new ArgumentNullException("textSid");
                if (!ConvertStringSidToSid(textSid, ref pSid))
                    throw new Win32Exception();
                // The buffer size comes from the SID itself. For example, S-1-5-32-544 has two
                // sub-authorities, so 8 + 4*2 = 16 bytes.
                iSid = GetLengthSid(pSid);
                bSid = new byte[iSid];
                Marshal.Copy(pSid, bSid, 0, iSid);
            }
            finally
            {
                // Runs on every path, including the null-argument throw, when pSid is still zero.
                LocalFree(pSid);
            }
            return bSid;
        }

        /// <summary>
        /// Converts a text version of a SDDL binary security descriptor to a byte array.
        /// </summary>
        /// <param name="sddl">The string represenation of the security descriptor (SDDL format)</param>
        /// <returns>The security descriptor</returns>
        public static byte[] ConvertStringToSecurityDescriptor(string sddl)
        {
            IntPtr pSd = IntPtr.Zero;
            int iSd = 0;
            byte[] bSd;

            if (sddl == null)
                throw new ArgumentNullException("sddl");
            // Conversion happens before the try block, so on failure nothing has been allocated
            // and nothing is freed.
            if (!ConvertStringSecurityDescriptorToSecurityDescriptor(sddl, SDDL_REVISION_1, 
                ref pSd, ref iSd))
                throw new Win32Exception();
            try
            {
                // iSd is the byte size that the native call reports, so the copy matches the
                // self-relative descriptor exactly.
                bSd = new byte[iSd];
                Marshal.Copy(pSd, bSd, 0, iSd);
            }
            finally
            {
                LocalFree(pSd);
            }
            return bSd;
        }

        /// <summary>
        /// Converts a binary format security descriptor to s textual format
        /// </summary>
        /// <param name="sd">A binary representation of a security descriptor</param>
        /// <returns>The text representation of the security descriptor</returns>
        public static string ConvertSecurityDescriptorToString(byte[] sd)
        {
            IntPtr pText = IntPtr.Zero;
            int iText = 0;

            if (sd == null)
                throw new ArgumentNullException("sd");
            if( !ConvertSecurityDescriptorToStringSecurityDescriptor(sd,
                SDDL_REVISION_1, ALL_SECURITY_INFORMATION, 
                ref pText, ref iText)) throw new Win32Exception();
            try
            {
                // Only the UTF-16 text is read up to its terminator; the length output is not
                // used.
                return Marshal.PtrToStringUni(pText);
            }
            finally
            {
                LocalFree(pText);
            }
        }

        /// <summary>
        /// Returns the binary difference in the specified byte arrays.
        /// </summary>
        /// <param name="rgb1">Firsr array.</param>
        /// <param name="rgb2">Second array.</param>
        /// <returns></returns>
        public static int BinaryCompare(byte[] rgb1, byte[] rgb2)
        {
            // Arrays of different lengths are ordered by length first. Only equal-length arrays
            // are compared byte by byte, and the first differing byte decides. For example, {1,5}
            // against {1,2} gives 3. Either argument being null throws NullReferenceException.
            int retval = rgb1.Length - rgb2.Length;
            if (retval == 0)
            {
                for (int i = 0; i < rgb1.Length; i++)
                {
                    // Bytes are promoted to int before subtracting, so the result ranges from -255
                    // to 255 with no wraparound.
                    retval = rgb1[i] - rgb2[i];
                    if (retval != 0)
                    {
                        break;
                    }
                }
            }
            return retval;
        }

        /// <summary>
        /// Determines where an array contains a binary value.
        /// </summary>
        /// <param name="arraylist">The arraylist that may contain the value.</param>
        /// <param name="val">The value to find.</param>
        /// <returns></returns>
        public static bool ContainsOverride(ArrayList arraylist, object val)
        {
            bool returnVal = false;
            // ArrayList.Contains uses reference equality for arrays, so byte arrays are matched by
            // content instead.
            if (val is byte[])
            {
                byte[] rgb = (byte[])val;
                int index = 0;
                for (; index < arraylist.Count; index++)
                {
                    // Entries that are not byte arrays are skipped, so a byte[] value never
                    // matches other types.
                    if (arraylist[index] is byte[])
                    {
                        if (Microsoft.MetadirectoryServices.Utils.BinaryCompare((byte[])arraylist[index], rgb) == 0)
                        {
                            break;
                        }
                    }
                }
                // The loop breaks early only on a match, which leaves index below Count.
                returnVal = (index < arraylist.Count);
            }
            else
            {
                returnVal = arraylist.Contains(val);
            }
            return returnVal;
        }

        /// <summary>
        /// Determines whether the type of a value matches its attribute type.
        /// </summary>
        /// <param name="attributeValue"></param>
        /// <param name="attributeType"></param>
        /// <returns></returns>
        public static bool IsTypeCompatible(object attributeValue, AttributeType attributeType)
        {
            bool returnValue = false;

            // A null value is incompatible with every attribute type.
            if (attributeValue != null)
            {
                //Does the type of the value correspond to the type of
                //the attribute we are about to insert into the connector space?
                Type type = attributeValue.GetType();
                // Matching is done on the short type name only, so a type from another namespace
                // with the same name also passes.
                if (type.Name == valueTypeString)
                {
                    // Strings satisfy both String and Reference attributes.
                    if (attributeType == AttributeType.String || attributeType == AttributeType.Reference)
                        returnValue = true;
                }
                else if ((type.Name == valueTypeInt16 || type.Name == valueTypeInt32 || type.Name == valueTypeInt64) && (attributeType == AttributeType.Integer))
                {
                    returnValue = true;
                }
                else if (type.Name == valueTypeByteArray && attributeType == AttributeType.Binary)
                {
                    returnValue = true;
                }
                else if (type.Name == valueTypeBoolean && attributeType == AttributeType.Boolean)
                {
                    returnValue = true;
                }
            }

            return returnValue;
        }

        /// <summary>
        /// Gets the attribute type name.
        /// </summary>
        /// <param name="attributeType"></param>
        /// <returns></returns>
        public static string GetAttributeTypeName(AttributeType attributeType)
        {
            string returnValue = null;

            // Any enum value not listed, such as Undefined, yields null.
            switch (attributeType)
            {
                case AttributeType.Reference:
                    returnValue = attributeTypeReference;
                    break;
                case AttributeType.String:
                    returnValue = attributeTypeString;
                    break;
                case AttributeType.Integer:
                    returnValue = attributeTypeInteger;
                    break;
                case AttributeType.Binary:
                    returnValue = attributeTypeBinary;
                    break;
                case AttributeType.Boolean:
                    returnValue = attributeTypeBoolean;
                    break;
            }

            return returnValue;
        }

        [DllImport("advapi32.dll", SetLastError = true, CharSet = CharSet.Unicode)]
        private static extern bool ConvertSecurityDescriptorToStringSecurityDescriptor(
            byte[] SecurityDescriptor,
            int RequestedStringSDRevision,
            int SecurityInformation,
            ref IntPtr StringSecurityDescriptor,
            ref int StringSecurityDescriptorLen);
        [DllImport("advapi32.dll", SetLastError = true, CharSet = CharSet.Unicode)]
        private static extern bool ConvertStringSecurityDescriptorToSecurityDescriptor(
            string StringSecurityDescriptor,
            int StringSDRevision,
            ref IntPtr SecurityDescriptor,
            ref int SecurityDescriptorSize);
        [DllImport("advapi32.dll", SetLastError = true, CharSet = CharSet.Unicode)]
        private static extern bool ConvertSidToStringSid(
            byte[] Sid,
            ref IntPtr StringSid);
        [DllImport("advapi32.dll", SetLastError = true, CharSet = CharSet.Unicode)]
        private static extern bool ConvertStringSidToSid(
            string StringSid,
            ref IntPtr Sid);
        [DllImport("advapi32.dll", SetLastError = true)]
        private static extern int GetLengthSid(IntPtr pSid);
        [DllImport("kernel32.dll")]
        private static extern void LocalFree(IntPtr hmem);
    }

    /// <summary>
    /// An object containing helper methods for MIM sync engine integration binaries.
    /// </summary>
    [EditorBrowsable(EditorBrowsableState.Never)]
    [ComVisible(true)]
    public abstract class UtilsServices
    {
        /// <summary>
        /// Creates a value collection.
        /// </summary>
        /// <param name="values"></param>
        /// <returns></returns>
        public abstract ValueCollection MakeValueCollectionFromStringArray(string[] values);

        /// <summary>
        /// Creates a value collection.
        /// </summary>
        /// <param name="values"></param>
        /// <returns></returns>
        public abstract ValueCollection MakeValueCollectionFromIntegerArray(long[] values);

        /// <summary>
        /// Creates a value collection.
        /// </summary>
        /// <param name="values"></param>
        /// <returns></returns>
        public abstract ValueCollection MakeValueCollectionFromBinaryArray(object values);

        /// <summary>
        /// Creates a value collection.
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public abstract ValueCollection MakeValueCollectionFromValue(Value value);

        /// <summary>
        /// Creates a value collection.
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public abstract ValueCollection MakeValueCollectionFromString(string value);

        /// <summary>
        /// Creates a value collection.
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public abstract ValueCollection MakeValueCollectionFromInteger(long value);

        /// <summary>
        /// Creates a value collection.
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public abstract ValueCollection MakeValueCollectionFromBinary(byte[] value);

        /// <summary>
        /// Creates a value collection.
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public abstract ValueCollection MakeValueCollectionFromBoolean(bool value);

        /// <summary>
        /// Searches for objects.
        /// </summary>
        /// <param name="attributeName"></param>
        /// <param name="value"></param>
        /// <param name="maxResults"></param>
        /// <param name="collationOrder"></param>
        /// <returns></returns>
        public abstract MVEntry[] FindMVEntries_Value( string attributeName, Value value, int maxResults, string collationOrder );

        /// <summary>
        /// Searches for objects.
        /// </summary>
        /// <param name="attributeName"></param>
        /// <param name="value"></param>
        /// <param name="maxResults"></param>
        /// <param name="collationOrder"></param>
        /// <returns></returns>
        public abstract MVEntry[] FindMVEntries( string attributeName, object value, int maxResults, string collationOrder );

        /// <summary>
        /// Returns a managent agent collection.
        /// </summary>
        public abstract ManagementAgentCollection GetMACollection();

        /// <summary>
        /// Converst a value collection to byte arrays.
        /// </summary>
        /// <param name="collection"></param>
        /// <returns></returns>
        public abstract object ValueCollection_ToByteArrays(ValueCollection collection);

        /// <summary>
        /// Returns the factory transaction properties.
        /// </summary>
        public abstract TransactionPropertyCollection GetTransactionPropertyCollection();

        /// <summary>
        /// Returns the working directory.
        /// </summary>
        public abstract string GetWorkingDirectory();

        /// <summary>
        /// Indicates whether the sync engine is in preview mode.
        /// </summary>
        public abstract bool IsInPreviewMode();

        /// <summary>
        /// Gets the attribute type.
        /// </summary>
        /// <param name="attributeName"></param>
        /// <param name="type"></param>
        /// <param name="isMultivalued"></param>
        public abstract void GetAttributeType( string attributeName, out AttributeType type, out bool isMultivalued);

        /// <summary>
        /// Instantiates this class.
        /// </summary>
        protected UtilsServices(){}
    }
}
