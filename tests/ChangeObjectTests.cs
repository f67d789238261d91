/*
 * Checks that the Utils and ValueChange factories build change objects that return exactly what
 * they were given. It also checks the defaults for anything not passed: null lists, Unconfigured,
 * Success and an Undefined anchor type. A third part confirms that the result collection is keyed
 * by each result's Identifier.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Microsoft.MetadirectoryServices;
using Xunit;

namespace Security.Tests
{
    public class ChangeObjectTests
    {
        [Fact]
        public void ValueChangesCarryTheirValueAndType()
        {
            ValueChange add = ValueChange.CreateValueAdd("a@x");
            ValueChange delete = ValueChange.CreateValueDelete(42L);
            // The factory that takes an explicit type gives the same kind of object as
            // CreateValueDelete.
            ValueChange made = ValueChangeFactory.CreateValueChange("b@x", ValueModificationType.Delete);
            Assert.Equal("a@x", add.Value);
            Assert.Equal(ValueModificationType.Add, add.ModificationType);
            Assert.Equal(42L, delete.Value);
            Assert.Equal(ValueModificationType.Delete, delete.ModificationType);
            Assert.Equal("b@x", made.Value);
            Assert.Equal(ValueModificationType.Delete, made.ModificationType);
        }

        [Fact]
        public void CSEntryChangesAreNewUnconfiguredAndSuccessful()
        {
            CSEntryChange first = Utils.CreateCSEntryChange();
            CSEntryChange second = Utils.CreateCSEntryChange();
            // Every call draws a new identifier.
            Assert.NotEqual(first.Identifier, second.Identifier);
            Assert.Equal(ObjectModificationType.Unconfigured, first.ModificationType);
            Assert.Equal(MAImportError.Success, first.ErrorCode);
            // No attribute list is created for a new change; it is null, not empty.
            Assert.Null(first.AttributeChanges);
        }

        [Fact]
        public void ResultsCarryWhatTheyAreGivenAndAreKeyedByIdentifier()
        {
            Guid id = Guid.NewGuid();
            var changes = new List<AttributeChange> { Utils.CreateAttributeChange("mail", AttributeModificationType.Add) };
            CSEntryChangeResult plain = Utils.CreateCSEntryChangeResult(id, changes, MAExportError.Success);
            // The overload that takes no name or detail leaves both null, as the checks on plain
            // show.
            CSEntryChangeResult detailed = Utils.CreateCSEntryChangeResult(Guid.NewGuid(), null, MAExportError.Success, "name", "detail");

            Assert.Equal(id, plain.Identifier);
            // Same rather than Equal: the list is stored by reference, not copied.
            Assert.Same(changes, plain.AttributeChanges);
            Assert.Equal(MAExportError.Success, plain.ErrorCode);
            Assert.Null(plain.ErrorName);
            Assert.Null(plain.ErrorDetail);
            Assert.Equal("name", detailed.ErrorName);
            Assert.Equal("detail", detailed.ErrorDetail);

            KeyedCollection<Guid, CSEntryChangeResult> results = Utils.CreateCSEntryChangeResultCollection();
            results.Add(plain);
            results.Add(detailed);
            // Lookup by Guid works only because the collection takes the key from Identifier.
            Assert.Same(plain, results[id]);
            Assert.Same(detailed, results[detailed.Identifier]);
        }

        [Fact]
        public void AnchorAndAttributeChangeHoldWhatTheyAreGiven()
        {
            AnchorAttribute anchor = Utils.CreateAnchorAttribute("id", 7L);
            Assert.Equal("id", anchor.Name);
            Assert.Equal(7L, anchor.Value);
            // No type is inferred from a long value; the type stays Undefined.
            Assert.Equal(AttributeType.Undefined, anchor.DataType);

            AttributeChange change = Utils.CreateAttributeChange("mail", AttributeModificationType.Delete);
            Assert.Equal("mail", change.Name);
            Assert.Equal(AttributeModificationType.Delete, change.ModificationType);
            // As with CSEntryChange, no value list is created.
            Assert.Null(change.ValueChanges);
        }
    }
}
