/*
 * Checks that a host-style parameter collection yields its parameters in the order given when it
 * is reached only through the non-generic IEnumerable interface. HostParameters keeps the items in
 * a list and gives each enumeration a new HostEnumerator over that same list.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Microsoft.MetadirectoryServices;
using Xunit;

namespace Security.Tests
{
    public class TypedEnumerationTests
    {
        // The host's part: a collection of configuration parameters, as the sync engine hands it out.
        private class HostParameters : ConfigParameterCollection
        {
            private readonly List<ConfigParameter> parameters;
            /// <summary>
            /// ToList copies the array, so later changes to the passed array do not reach the
            /// collection.
            /// </summary>
            public HostParameters(params ConfigParameter[] parameters) { this.parameters = parameters.ToList(); }
            public override int Count { get { return parameters.Count; } }
            /// <summary>
            /// Single throws when no parameter, or more than one, has the name, so duplicate names
            /// make lookups fail.
            /// </summary>
            public override ConfigParameter this[string ParamName] { get { return parameters.Single(p => p.Name == ParamName); } }
            public override ConfigParameterEnumerator GetEnumerator() { return new HostEnumerator(parameters); }
        }

        private class HostEnumerator : ConfigParameterEnumerator
        {
            private readonly List<ConfigParameter> parameters;
            /// <summary>
            /// Starting at -1 makes the first MoveNext land on index 0, and reading Current before
            /// that throws on index -1.
            /// </summary>
            private int index = -1;
            public HostEnumerator(List<ConfigParameter> parameters) { this.parameters = parameters; }
            public override ConfigParameter Current { get { return parameters[index]; } }
            public override bool MoveNext() { return ++index < parameters.Count; }
            public override void Reset() { index = -1; }
        }

        [Fact]
        public void PlainEnumerationYieldsTheTypedItems()
        {
            var user = new ConfigParameter("user", "admin");
            var host = new ConfigParameter("host", "localhost");
            // Typed as IEnumerable so that Cast goes through the non-generic interface, and the
            // assertion expects user and then host, in insertion order.
            IEnumerable collection = new HostParameters(user, host);
            Assert.Equal(new object[] { user, host }, collection.Cast<object>());
        }
    }
}
