using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.MetadirectoryServices;
using SyncEngine;
using Xunit;

namespace Security.Tests
{
    // Utils keeps the engine in a static field: these tests run one at a time and detach after each.
    [Collection("Sync engine")]
    public class SyncEngineTests : IDisposable
    {
        /// <summary>
        /// A new engine for each test, so entries and settings never carry over between tests.
        /// </summary>
        private readonly SyncEngineStandIn engine = new SyncEngineStandIn();

        public SyncEngineTests()
        {
            engine.Attach();
        }

        public void Dispose()
        {
            SyncEngineStandIn.Detach();
        }

        [Fact]
        public void ValueCollectionsHoldTheirValues()
        {
            // An array yields one value per element; a single long yields a one-element
            // collection.
            Assert.Equal(new object[] { "a", "b" }, ((StandInValueCollection)Utils.ValueCollection(new[] { "a", "b" })).Values);
            Assert.Equal(new object[] { 5L }, ((StandInValueCollection)Utils.ValueCollection(5L)).Values);
        }

        [Fact]
        public void FindMVEntriesFindsEntriesWhoseAttributeEqualsTheValue()
        {
            StandInMVEntry first = engine.AddMVEntry(new Dictionary<string, object> { { "mail", "a@x" }, { "photo", new byte[] { 1, 2 } } });
            engine.AddMVEntry(new Dictionary<string, object> { { "mail", "b@x" } });
            StandInMVEntry third = engine.AddMVEntry(new Dictionary<string, object> { { "mail", "a@x" } });

            // Both matching entries come back in the order they were added.
            Assert.Equal(new MVEntry[] { first, third }, Utils.FindMVEntries("mail", "a@x"));
            // With a limit of 1, only the first match is returned.
            Assert.Equal(new MVEntry[] { first }, Utils.FindMVEntries("mail", "a@x", 1));
            // The arrays are different instances, so this match shows that byte arrays are
            // compared by content.
            Assert.Equal(new MVEntry[] { first }, Utils.FindMVEntries("photo", new byte[] { 1, 2 }));
            Assert.Equal(new MVEntry[] { first, third }, Utils.FindMVEntries("mail", new StandInValue("a@x")));
            Assert.Empty(Utils.FindMVEntries("mail", "c@x"));

            // Both checks come before the engine is asked.
            SyncEngineStandIn.Detach();

            // The engine is already detached, so getting ArgumentOutOfRangeException here, rather
            // than the ApplicationException a missing engine gives, shows that a limit of 0 is
            // rejected first.
            Assert.Throws<ArgumentOutOfRangeException>(() => Utils.FindMVEntries("mail", "a@x", 0));
            // A null third argument is likewise refused before any engine is needed.
            Assert.Throws<ArgumentNullException>(() => Utils.FindMVEntries("mail", "a@x", null));
        }

        [Fact]
        public void RunContextIsWhatTheEngineHolds()
        {
            engine.ManagementAgentNames.Add("HR");
            engine.TransactionProperties["batch"] = 3;
            engine.WorkingDirectory = "/tmp/ma";
            engine.PreviewMode = true;
            engine.Schema["mail"] = new KeyValuePair<AttributeType, bool>(AttributeType.String, true);

            // MAs wraps the engine's list of names.
            Assert.Equal(new[] { "HR" }, ((StandInManagementAgentCollection)Utils.MAs).Names);
            Assert.Equal(3, ((StandInTransactionPropertyCollection)Utils.TransactionProperties).Properties["batch"]);
            Assert.Equal("/tmp/ma", Utils.WorkingDirectory);
            Assert.True(Utils.InPreviewMode);
            AttributeType type;
            bool isMultivalued;
            Utils.GetAttributeType("mail", out type, out isMultivalued);
            Assert.Equal(AttributeType.String, type);
            Assert.True(isMultivalued);
            Assert.Throws<ArgumentNullException>(() => Utils.GetAttributeType("fax", out type, out isMultivalued));

            SyncEngineStandIn.Detach();
            // Once detached, Utils throws ApplicationException instead of answering.
            Assert.Throws<ApplicationException>(() => Utils.InPreviewMode);
        }

        [Fact]
        public void ExtensionsDirectoryIsTheHostDomainsShadowCopyDirectory()
        {
            // The new domain's ShadowCopyDirectories is the value Utils.ExtensionsDirectory should
            // report.
            var setup = new AppDomainSetup { ApplicationBase = AppDomain.CurrentDomain.BaseDirectory, ShadowCopyDirectories = "/opt/extensions" };
            AppDomain domain = AppDomain.CreateDomain("extensions", null, setup);
            try
            {
                // The callback runs inside the new domain and leaves its result in domain data,
                // which GetData reads back from here.
                domain.DoCallBack(ReadExtensionsDirectory);
                Assert.Equal("/opt/extensions", domain.GetData("ExtensionsDirectory"));
            }
            finally
            {
                // Unloading in finally frees the domain even when the assertion fails.
                AppDomain.Unload(domain);
            }
        }

        /// <summary>
        /// Static, so the delegate has no target instance to carry into the other domain.
        /// </summary>
        private static void ReadExtensionsDirectory()
        {
            AppDomain.CurrentDomain.SetData("ExtensionsDirectory", Utils.ExtensionsDirectory);
        }
    }
}
