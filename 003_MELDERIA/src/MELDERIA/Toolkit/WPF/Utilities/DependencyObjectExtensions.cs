/*
 * Walks upward from a dependency object and lazily yields each ancestor, using the logical parent
 * first and falling back to visual, content and inheritance-context parents, so objects outside
 * the visual tree can still reach their hosts.
 */
using System.Collections.Generic;
using System.Reflection;
using System.Windows;
using System.Windows.Media;

namespace MELDERIA.Toolkit.WPF.Utilities
{
    public static class DependencyObjectExtensions
    {
        /// <summary>
        /// Non-public property handle, looked up once for the type and used as the last fallback.
        /// </summary>
        private static readonly PropertyInfo InheritanceContextProp =
            typeof(DependencyObject).GetProperty("InheritanceContext", BindingFlags.Instance | BindingFlags.NonPublic);

        /// <summary>
        ///     Gets parents of a dependency object.
        /// </summary>
        /// <param name="child">The child.</param>
        public static IEnumerable<DependencyObject> GetParents(this DependencyObject child)
        {
            while (child != null)
            {
                var parent = LogicalTreeHelper.GetParent(child);
                // Fallbacks run only without a logical parent, each tried until one finds an
                // object.
                if (parent == null)
                {
                    if (child is FrameworkElement) parent = VisualTreeHelper.GetParent(child);
                    if (parent == null && child is ContentElement) parent = ContentOperations.GetParent((ContentElement)child);
                    if (parent == null) parent = InheritanceContextProp.GetValue(child, null) as DependencyObject;
                }

                child = parent;
                if (parent != null) yield return parent;
            }
        }
    }
}
