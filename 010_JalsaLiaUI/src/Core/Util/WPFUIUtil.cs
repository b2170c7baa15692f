/*
 * Searches WPF element trees by type. Upward searches go through GetParentObject, which prefers
 * logical parents over visual ones. The downward search walks visual children only. Item
 * containers are found through nested item controls.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace JalsaLia.UI.Core.Util {
    public static class WPFUIUtil {
        /// <summary>
        /// The type parameter named Type hides System.Type, so typeof(Type) here means the
        /// requested element type; a target that already matches is returned as is.
        /// </summary>
        public static Type GetChildDependencyObject<Type>(DependencyObject target) where Type : DependencyObject {
            DependencyObject parent = target;
            if (!(typeof(Type).IsInstanceOfType(parent))) {
                DependencyObject child = null;
                for (int i = 0; i < VisualTreeHelper.GetChildrenCount(parent); i++) {
                    // Depth-first: the first child subtree holding a match wins; a full miss
                    // leaves parent at target, so the final cast yields null.
                    child = (DependencyObject)GetChildDependencyObject<Type>(VisualTreeHelper.GetChild(parent, i));
                    if (child != null) {
                        if (typeof(Type).IsInstanceOfType(child)) {
                            parent = child;
                            break;
                        }
                    }
                }
            }
            return parent as Type;
        }
        public static Type GetParentDependencyObject<Type>(DependencyObject target) where Type : DependencyObject {
            DependencyObject parent = target;
            // Stops at the first ancestor of the type, or at the target itself if it matches, and
            // returns null once the root is passed.
            while (parent != null && !(typeof(Type).IsInstanceOfType(parent))) {
                parent = GetParentObject(parent);
            }
            return parent as Type;
        }
        public static DependencyObject GetParentObject(this DependencyObject child) {
            if (child == null) return null;

            ContentElement contentElement0 = child as ContentElement;

            // ContentElements are not visuals, so their parent comes from ContentOperations or the
            // logical parent, never from VisualTreeHelper.
            if (contentElement0 != null) {
                DependencyObject parent0 = ContentOperations.GetParent(contentElement0);
                if (parent0 != null) return parent0;

                FrameworkContentElement fce = contentElement0 as FrameworkContentElement;
                return fce != null ? fce.Parent : null;
            }

            FrameworkElement frameworkElement = child as FrameworkElement;
            if (frameworkElement != null) {
                DependencyObject parent = frameworkElement.Parent;
                if (parent != null)
                    return parent;
            }

            // Reached by elements with no logical parent, such as parts created from a template.
            return VisualTreeHelper.GetParent(child);
        }
        public static DependencyObject GetContainerFormObject(this ItemsControl itemscontrol,object obj) {
            DependencyObject dep = null;
            dep = itemscontrol.ItemContainerGenerator.ContainerFromItem(obj);
            // ContainerFromItem returns null for items with no generated container here, so each
            // child container that is itself an ItemsControl is searched recursively.
            if (dep == null) {
                if (itemscontrol.Items.Count > 0) {                    
                    foreach (var sitem in itemscontrol.Items) {
                        ItemsControl sitemscontrol = itemscontrol.ItemContainerGenerator.ContainerFromItem(sitem) as ItemsControl;
                        if (sitemscontrol != null) {
                            dep = sitemscontrol.GetContainerFormObject(obj);
                        }
                        if (dep != null) {
                            break;
                        }
                    }
                }
            }
            return dep;
        }       
    }
}
