using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Beldenia.Common.ObjectModel;
using Microsoft.MetadirectoryServices;
using SyncEngine;

namespace Example
{
    public static class Program
    {
        public static void Main()
        {
            var users = new ObservableCollection<string> { "alice" };
            var groups = new ObservableCollection<string> { "admins" };
            var all = new ObservableAggregateCollection();
            all.AddCollection(users);
            all.AddCollection(groups);
            // bob is added after both sources are attached, so the aggregate picks him up and
            // appends him at the end: "alice, admins, bob".
            users.Add("bob");
            Console.WriteLine("Aggregate: " + string.Join(", ", all));

            // The array overload escapes a comma inside a value with a backslash and puts a comma
            // after every value, so validation prints "full,delta\, fast," and the default is
            // "full".
            ConfigParameterDefinition mode = ConfigParameterDefinition.CreateDropDownParameter("Mode", new[] { "full", "delta, fast" }, false, "full");
            // A true default is stored as the string "1".
            ConfigParameterDefinition ssl = ConfigParameterDefinition.CreateCheckBoxParameter("Use SSL", true);
            Console.WriteLine("Drop-down: validation '{0}', default '{1}'", mode.Validation, mode.DefaultValue);
            Console.WriteLine("Check box: validation '{0}', default '{1}'", ssl.Validation, ssl.DefaultValue);

            // A new change has a fresh Guid, Unconfigured as its type and Success as its error
            // code.
            CSEntryChange entry = Utils.CreateCSEntryChange();
            AttributeChange change = Utils.CreateAttributeChange("mail", AttributeModificationType.Add);
            Console.WriteLine("CSEntryChange {0}: {1}, {2}", entry.Identifier, entry.ModificationType, entry.ErrorCode);
            Console.WriteLine("AttributeChange {0}: {1}", change.Name, change.ModificationType);

            byte[] sid = Utils.ConvertStringToSid("S-1-5-32-544");
            Console.WriteLine("SID: {0} -> {1}", BitConverter.ToString(sid), Utils.ConvertSidToString(sid));
            byte[] sd = Utils.ConvertStringToSecurityDescriptor("O:BAG:SYD:P(A;OICI;FA;;;SY)");
            Console.WriteLine("SDDL: {0} bytes -> {1}", sd.Length, Utils.ConvertSecurityDescriptorToString(sd));

            // PreviewMode is set before Attach; while no engine is attached, Utils calls such as
            // InPreviewMode throw ApplicationException.
            var engine = new SyncEngineStandIn { PreviewMode = true };
            engine.AddMVEntry(new Dictionary<string, object> { { "mail", "alice@example.org" }, { "cn", "Alice" } });
            engine.AddMVEntry(new Dictionary<string, object> { { "mail", "bob@example.org" }, { "cn", "Bob" } });
            engine.Attach();
            try
            {
                MVEntry[] found = Utils.FindMVEntries("mail", "bob@example.org");
                Console.WriteLine("Found: " + string.Join(", ", found.Select(e => ((StandInMVEntry)e).Attributes["cn"])));
                Console.WriteLine("In preview mode: " + Utils.InPreviewMode);
            }
            finally
            {
                SyncEngineStandIn.Detach();
            }
        }
    }
}
