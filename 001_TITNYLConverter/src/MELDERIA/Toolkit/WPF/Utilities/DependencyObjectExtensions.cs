using System.Reflection;

namespace MELDERIA.Toolkit.WPF.Utilities
{
    public static class DependencyObjectExtensions
    {
        private static readonly PropertyInfo InheritanceContextProp = typeof(DependencyObject).GetProperty("InheritanceContext", BindingFlags.Instance | BindingFlags.NonPublic);

        /// <summary>
        /// Walks upward from the element. It tries the logical tree, then the visual tree for
        /// FrameworkElement, then the content parent, then the non-public inheritance context.
        /// </summary>
        public static IEnumerable<DependencyObject> GetParents(this DependencyObject child)
        {
            while (child != null)
            {
                var parent = LogicalTreeHelper.GetParent(child);
                if (parent is null)
                {
                    // Try the visual tree.
                    if (child is FrameworkElement)
                        parent = VisualTreeHelper.GetParent(child);
                    // Could not find the parent in the logical tree nor the visual tree.
                    // Try other methods.
                    if (parent is null && child is ContentElement)
                        parent = ContentOperations.GetParent((ContentElement)child);
                    if (parent is null)
                        parent = InheritanceContextProp.GetValue(child, null) as DependencyObject;
                }

                child = parent;
                // The root has no parent, so the walk ends there without a null item.
                if (parent is not null)
                    yield return parent;
            }
        }
    }
}
