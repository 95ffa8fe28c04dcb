using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Threading;
//An ObservableCollection whose items can be replaced in one go with a single reset notification.
public sealed class BulkObservableCollection<T> : ObservableCollection<T>
{
    public BulkObservableCollection() { }
    public BulkObservableCollection(IEnumerable<T> items) : base(items) { }
    /// <summary>
    /// Null items leaves the collection and its bindings untouched. Once cancellation is requested,
    /// adding stops, but the partial list is still announced.
    /// </summary>
    public void ReplaceAll(IEnumerable<T> items, CancellationToken cancellationToken) { if (items == null) return;
        // Writing to the inner Items list raises no per-item events. The single Reset below tells
        // bindings to reread everything.
        Items.Clear(); using (var enumerator = items.GetEnumerator()) {
            while (enumerator.MoveNext() && !cancellationToken.IsCancellationRequested) { Items.Add(enumerator.Current); } }
        OnPropertyChanged(new(StringResolver.ResolveString(2108077853)));
        OnPropertyChanged(new(StringResolver.ResolveString(2108077841)));
        OnCollectionChanged(new(NotifyCollectionChangedAction.Reset));
    }
}
