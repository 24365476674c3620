using System.Windows;
using System.Windows.Media;

namespace SeldeRio.Classes
{
    public static class UIHelper
    {
        /// <summary>
        /// Finds the first ancestor of the given type of DependencyObject.
        /// </summary>
        /// <typeparam name="T">Type of ancestor to look for.</typeparam>
        public static T TryFindParent<T>(this DependencyObject child) where T : DependencyObject
        {
            // Walks up one level per call and returns null once the root is passed. The starting
            // element itself is never returned, even when it is a T.
            DependencyObject parentObject = GetParentObject(child);
            if (parentObject == null)
                return null;

            T parent = parentObject as T;
            if (parent != null)
                return parent;
            else
                return TryFindParent<T>(parentObject);
        }
        /// <summary>
        /// This method is an alternative to WPF's
        /// <see cref="VisualTreeHelper.GetParent"/> method, which also
        /// supports content elements. Do note, that for content elements,
        /// this method falls back to the logical tree of the element.
        /// </summary>
        /// <param name="child">The item to be processed.</param>
        /// <returns>The submitted item's parent, if available. Otherwise null.</returns>
        public static DependencyObject GetParentObject(this DependencyObject child)
        {
            // A null child gives null, which also ends the recursion in TryFindParent.
            if (child == null) 
                return null;
            ContentElement contentElement = child as ContentElement;
            if (contentElement != null)
            {
                // Content elements are not visuals, so VisualTreeHelper cannot be used. The
                // logical parent of a FrameworkContentElement is the fallback.
                DependencyObject parent = ContentOperations.GetParent(contentElement);
                if (parent != null) return parent;
                FrameworkContentElement fce = contentElement as
                FrameworkContentElement;
                return fce != null ? fce.Parent : null;
            }
            FrameworkElement frameworkElement = child as FrameworkElement;
            if (frameworkElement != null)
            {
                // The logical parent is preferred. Elements created from a template have none, so
                // they fall through to the visual parent.
                DependencyObject parent = frameworkElement.Parent;
                if (parent != null) return parent;
            }
            
            return VisualTreeHelper.GetParent(child);
        }
    }
}
