/*
 * Merges several change-notifying collections into one observable list. AddCollection copies a
 * source's current items and subscribes to its events, and the handler mirrors each later change
 * here. The sources list lets a reset rebuild everything from every registered source.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Collections;

namespace Beldenia.Common.ObjectModel
{
    /// <summary>
    /// Flat list holding the items of every added source, in the order they arrived; position in a
    /// source is not kept, and after a reset the items stand source by source.
    /// </summary>
    public class ObservableAggregateCollection : ObservableCollection<object>
    {
        /// <summary>
        /// Every source passed to AddCollection, in order of addition; read only when a reset
        /// rebuilds the list.
        /// </summary>
        private readonly List<ICollection> sources = new List<ICollection>();

        public void AddCollection(INotifyCollectionChanged collection)
        {
            // One handler serves every source, so it cannot tell which source raised a change.
            collection.CollectionChanged += new NotifyCollectionChangedEventHandler(collection_CollectionChanged);

            foreach (object item in (ICollection)collection)
            {
                this.Add(item);
            }
            // The argument must also be an ICollection, both here and in the loop above.
            this.sources.Add((ICollection)collection);
        }

        void collection_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            switch (e.Action)
            {
                case NotifyCollectionChangedAction.Add:
                    foreach (var item in e.NewItems)
                    {
                        this.Add(item);
                    }
                    break;
                // Moves are ignored because this list does not keep source positions.
                case NotifyCollectionChangedAction.Move:
                    break;
                case NotifyCollectionChangedAction.Remove:
                    foreach (var item in e.OldItems)
                    {
                        // Remove takes out the first equal item here, which may have come from
                        // another source.
                        this.Remove(item);
                    }
                    break;

                case NotifyCollectionChangedAction.Replace:
                    foreach (var item in e.OldItems)
                    {
                        this.Remove(item);
                    }
                    foreach (var item in e.NewItems)
                    {
                        this.Add(item);
                    }
                    break;

                case NotifyCollectionChangedAction.Reset:
                    // A reset does not say which items went, so refill from every source.
                    this.Clear();
                    // Example: sources [a] and [b, c] give a, b, c after any source resets.
                    foreach (ICollection source in this.sources)
                    {
                        foreach (var item in source)
                        {
                            this.Add(item);
                        }
                    }

                    // Items carried on the reset event are added after the refill.
                    if (e.NewItems != null)
                    {
                        foreach (var item in e.NewItems)
                        {
                            this.Add(item);
                        }
                    }
                    break;

                default:
                    break;
            }
        }
    }
}
