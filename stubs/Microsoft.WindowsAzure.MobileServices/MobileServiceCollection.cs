// Stand-in for the Azure Mobile Apps client (Microsoft.Azure.Mobile.Client), which is not served
// here: the collection its queries fill and the attribute that marks a record's version.
using System;
using System.Collections.ObjectModel;

namespace Microsoft.WindowsAzure.MobileServices
{
    /// <summary>
    /// The records a table query returned, as an observable collection.
    /// </summary>
    public class MobileServiceCollection<TTable, TCollection> : ObservableCollection<TCollection>
    {
    }

    /// <summary>
    /// Marks the property that holds a record's version, for optimistic concurrency.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public class VersionAttribute : Attribute
    {
    }
}
