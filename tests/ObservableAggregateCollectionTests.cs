/*
 * Checks that the aggregate collection follows additions, removals, replacements and clears made
 * to its sources, and that a source which only raises change events is refused.
 */
using System;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using Beldenia.Common.ObjectModel;
using Xunit;

namespace Security.Tests
{
    public class ObservableAggregateCollectionTests
    {
        [Fact]
        public void FollowsAddsRemovesReplacesAndResetsOfItsSources()
        {
            var first = new ObservableCollection<string> { "a1" };
            var second = new ObservableCollection<string> { "b1" };
            var all = new ObservableAggregateCollection();
            all.AddCollection(first);
            all.AddCollection(second);
            Assert.Equal(new object[] { "a1", "b1" }, all);

            first.Add("a2");
            // A new item goes to the end of the aggregate, not next to its own source's items.
            Assert.Equal(new object[] { "a1", "b1", "a2" }, all);
            first.Remove("a1");
            Assert.Equal(new object[] { "b1", "a2" }, all);
            second[0] = "b2";
            // A replacement removes the old item and appends the new one, so b2 ends up after a2.
            Assert.Equal(new object[] { "a2", "b2" }, all);
            first.Clear();
            // Clearing one source removes only that source's items.
            Assert.Equal(new object[] { "b2" }, all);
        }

        [Fact]
        public void SourceThatIsNotACollectionThrows()
        {
            // A source must also be a collection; one that only raises events fails with
            // InvalidCastException.
            Assert.Throws<InvalidCastException>(() => new ObservableAggregateCollection().AddCollection(new EventsOnly()));
        }

        private class EventsOnly : INotifyCollectionChanged
        {
            public event NotifyCollectionChangedEventHandler CollectionChanged { add { } remove { } }
        }
    }
}
