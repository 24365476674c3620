/*
 * Delivers change notifications to each subscriber on the thread that owns it. A handler whose
 * target is a WPF DispatcherObject that the current thread cannot access is run through that
 * object's Dispatcher; every other handler runs directly on the thread that changed the
 * collection.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Windows.Threading;

namespace SeldeRio.Classes
{
    public class ObservableCollectionEx<T>:ObservableCollection<T>
    {
        /// <summary>
        /// Subscribers attach to this event rather than the base class's, so only the override
        /// below raises it.
        /// </summary>
        public override event NotifyCollectionChangedEventHandler CollectionChanged;

        public ObservableCollectionEx() : base() { }
        public ObservableCollectionEx(IEnumerable<T> collection) : base(collection) { }

        protected override void OnCollectionChanged(NotifyCollectionChangedEventArgs e)
        {
            // Holds the base class's reentrancy guard for as long as the handlers are running.
            using (BlockReentrancy())
		    {
                var eh = CollectionChanged;
                if (eh == null) return;

                foreach (NotifyCollectionChangedEventHandler nh in eh.GetInvocationList())
                {
                    var dispObj = nh.Target as DispatcherObject;
                    if (dispObj != null && dispObj.CheckAccess() == false)
                    {
                        // Invoke is synchronous, so the changing thread blocks until the handler
                        // has run on the UI thread at DataBind priority.
                        dispObj.Dispatcher.Invoke(DispatcherPriority.DataBind, nh, this, e);
                    }
                    else
                    {
                        nh.Invoke(this, e);
                    }
                }
            }
        }
    }
}
