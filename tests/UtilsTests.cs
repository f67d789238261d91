using System;
using System.Collections;
using Microsoft.MetadirectoryServices;
using Xunit;

namespace Security.Tests
{
    public class UtilsTests
    {
        [Fact]
        public void BinaryCompareOrdersByLengthThenByFirstDifferingByte()
        {
            Assert.True(Utils.BinaryCompare(new byte[] { 1, 1, 1 }, new byte[] { 9, 9 }) > 0);
            Assert.True(Utils.BinaryCompare(new byte[] { 9 }, new byte[] { 1, 1 }) < 0);
            Assert.Equal(3, Utils.BinaryCompare(new byte[] { 1, 5, 0 }, new byte[] { 1, 2, 9 }));
            Assert.Equal(0, Utils.BinaryCompare(new byte[] { 1, 2 }, new byte[] { 1, 2 }));
        }

        [Fact]
        public void ContainsOverrideFindsBytesByContentAndOthersByEquals()
        {
            var list = new ArrayList { "a", new byte[] { 1, 2 }, 5L };
            Assert.True(Utils.ContainsOverride(list, new byte[] { 1, 2 }));
            Assert.False(Utils.ContainsOverride(list, new byte[] { 1, 3 }));
            Assert.True(Utils.ContainsOverride(list, 5L));
            Assert.False(Utils.ContainsOverride(list, "b"));
        }

        [Fact]
        public void IsTypeCompatibleAcceptsListedPairsOnly()
        {
            Assert.True(Utils.IsTypeCompatible("a", AttributeType.String));
            Assert.True(Utils.IsTypeCompatible("a", AttributeType.Reference));
            Assert.True(Utils.IsTypeCompatible((short)1, AttributeType.Integer));
            Assert.True(Utils.IsTypeCompatible(1, AttributeType.Integer));
            Assert.True(Utils.IsTypeCompatible(1L, AttributeType.Integer));
            Assert.True(Utils.IsTypeCompatible(new byte[0], AttributeType.Binary));
            Assert.True(Utils.IsTypeCompatible(true, AttributeType.Boolean));
            Assert.False(Utils.IsTypeCompatible(null, AttributeType.String));
            Assert.False(Utils.IsTypeCompatible("a", AttributeType.Integer));
            Assert.False(Utils.IsTypeCompatible(1, AttributeType.Boolean));
        }

        [Fact]
        public void GetAttributeTypeNameNamesEachType()
        {
            Assert.Equal("String", Utils.GetAttributeTypeName(AttributeType.String));
            Assert.Equal("String", Utils.GetAttributeTypeName(AttributeType.Reference));
            Assert.Equal("Integer", Utils.GetAttributeTypeName(AttributeType.Integer));
            Assert.Equal("Binary", Utils.GetAttributeTypeName(AttributeType.Binary));
            Assert.Equal("Boolean", Utils.GetAttributeTypeName(AttributeType.Boolean));
            Assert.Null(Utils.GetAttributeTypeName(AttributeType.Undefined));
        }
    }
}
