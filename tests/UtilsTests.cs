/*
 * Exercises the Utils helpers: ordering and membership of byte arrays, matching of values to
 * metadirectory attribute types, and round-trips between the string and binary forms of SIDs and
 * security descriptors. It also covers the exceptions thrown on null or malformed input.
 */
using System;
using System.Collections;
using System.ComponentModel;
using Microsoft.MetadirectoryServices;
using Xunit;

namespace Security.Tests
{
    public class UtilsTests
    {
        [Fact]
        public void BinaryCompareOrdersByLengthThenByFirstDifferingByte()
        {
            // Length decides first, so three bytes rank above two even though each of their bytes
            // is smaller.
            Assert.True(Utils.BinaryCompare(new byte[] { 1, 1, 1 }, new byte[] { 9, 9 }) > 0);
            Assert.True(Utils.BinaryCompare(new byte[] { 9 }, new byte[] { 1, 1 }) < 0);
            // With equal lengths the result is the difference at the first differing byte: at
            // index 1 that is 5 - 2 = 3, and the later 0 against 9 is never reached.
            Assert.Equal(3, Utils.BinaryCompare(new byte[] { 1, 5, 0 }, new byte[] { 1, 2, 9 }));
            Assert.Equal(0, Utils.BinaryCompare(new byte[] { 1, 2 }, new byte[] { 1, 2 }));
        }

        [Fact]
        public void ContainsOverrideFindsBytesByContentAndOthersByEquals()
        {
            var list = new ArrayList { "a", new byte[] { 1, 2 }, 5L };
            // A separate array instance with the same bytes still matches, so byte arrays are
            // compared by content and not by reference.
            Assert.True(Utils.ContainsOverride(list, new byte[] { 1, 2 }));
            Assert.False(Utils.ContainsOverride(list, new byte[] { 1, 3 }));
            // The boxed long 5L matches through Equals, while "b" is absent and does not.
            Assert.True(Utils.ContainsOverride(list, 5L));
            Assert.False(Utils.ContainsOverride(list, "b"));
        }

        [Fact]
        public void IsTypeCompatibleAcceptsListedPairsOnly()
        {
            Assert.True(Utils.IsTypeCompatible("a", AttributeType.String));
            // Reference attributes accept string values, and Integer accepts short, int and long
            // alike.
            Assert.True(Utils.IsTypeCompatible("a", AttributeType.Reference));
            Assert.True(Utils.IsTypeCompatible((short)1, AttributeType.Integer));
            Assert.True(Utils.IsTypeCompatible(1, AttributeType.Integer));
            Assert.True(Utils.IsTypeCompatible(1L, AttributeType.Integer));
            Assert.True(Utils.IsTypeCompatible(new byte[0], AttributeType.Binary));
            Assert.True(Utils.IsTypeCompatible(true, AttributeType.Boolean));
            // Null never matches, not even for String.
            Assert.False(Utils.IsTypeCompatible(null, AttributeType.String));
            Assert.False(Utils.IsTypeCompatible("a", AttributeType.Integer));
            Assert.False(Utils.IsTypeCompatible(1, AttributeType.Boolean));
        }

        [Fact]
        public void GetAttributeTypeNameNamesEachType()
        {
            Assert.Equal("String", Utils.GetAttributeTypeName(AttributeType.String));
            // Reference is reported as "String", in line with its acceptance of strings above, and
            // Undefined has no name and yields null.
            Assert.Equal("String", Utils.GetAttributeTypeName(AttributeType.Reference));
            Assert.Equal("Integer", Utils.GetAttributeTypeName(AttributeType.Integer));
            Assert.Equal("Binary", Utils.GetAttributeTypeName(AttributeType.Binary));
            Assert.Equal("Boolean", Utils.GetAttributeTypeName(AttributeType.Boolean));
            Assert.Null(Utils.GetAttributeTypeName(AttributeType.Undefined));
        }

        [Fact]
        public void SidConvertsToBinaryAndBack()
        {
            byte[] sid = Utils.ConvertStringToSid("S-1-5-32-544");
            // Standard binary SID layout: revision 1, two sub-authorities, a six-byte big-endian
            // authority of 5, then each sub-authority as a little-endian 32-bit value, so 32 is
            // 0x20 and 544 (0x220) is stored as 0x20, 0x02.
            Assert.Equal(new byte[] { 1, 2, 0, 0, 0, 0, 0, 5, 0x20, 0, 0, 0, 0x20, 2, 0, 0 }, sid);
            Assert.Equal("S-1-5-32-544", Utils.ConvertSidToString(sid));
            Assert.Throws<ArgumentNullException>(() => Utils.ConvertStringToSid(null));
            Assert.Throws<ArgumentNullException>(() => Utils.ConvertSidToString(null));
            // A malformed SID string surfaces as a Win32Exception, not as an argument exception.
            Assert.Throws<Win32Exception>(() => Utils.ConvertStringToSid("not-a-sid"));
        }

        [Fact]
        public void SecurityDescriptorConvertsToBinaryAndBack()
        {
            const string sddl = "O:BAG:SYD:P(A;OICI;FA;;;SY)(D;;0x1200a9;;;S-1-5-21-1-2-3-1001)S:(AU;SA;GR;;;WD)";
            byte[] sd = Utils.ConvertStringToSecurityDescriptor(sddl);
            // The SDDL round-trips unchanged, so the owner, the group, the protected DACL flag and
            // the SACL all survive conversion.
            Assert.Equal(sddl, Utils.ConvertSecurityDescriptorToString(sd));

            // In a self-relative descriptor the owner offset is the 32-bit value at byte 4, and
            // owner BA is S-1-5-32-544, whose two sub-authorities make it 8 + 2 * 4 = 16 bytes.
            int owner = BitConverter.ToInt32(sd, 4);
            byte[] ownerSid = new byte[16];
            Array.Copy(sd, owner, ownerSid, 0, 16);
            Assert.Equal("S-1-5-32-544", Utils.ConvertSidToString(ownerSid));

            Assert.Throws<ArgumentNullException>(() => Utils.ConvertStringToSecurityDescriptor(null));
            Assert.Throws<ArgumentNullException>(() => Utils.ConvertSecurityDescriptorToString(null));
            // X is not an ACE type, so parsing fails with a Win32Exception.
            Assert.Throws<Win32Exception>(() => Utils.ConvertStringToSecurityDescriptor("D:(X;;GA;;;WD)"));
        }
    }
}
