/*
 * Turns a vertical drag position over the effect panel into an insertion index for a group.
 * GroupHeightManager.Create reads the rendered height of each group container, and GetIndex adds
 * those heights from the top to find the slot. DragableAnyiItemViewModelResult holds a target
 * group, the effect before the drop point and an insert index.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using IxtaVan.Core;
using IxtaVan.Desktop.ViewModels.Anyi.Dragable;

namespace IxtaVan.Desktop.UserControls.Anyi
{
    public class GroupHeightQuickInfo
    {
        public DragableAnyiGroupViewModel Group { get; set; }
        public double Height { get; set; }
    }

    public class GroupHeightManager
    {
        public List<GroupHeightQuickInfo> List { get; set; } = [];

        /// <summary>
        /// Heights add up from zero but skip mainGroup; once it is passed, results drop by one
        /// because it leaves its old slot. With heights A 50, dragged B 30, C 40 and y 60, A spans
        /// 0 to 50, B is skipped and C spans 50 to 90, so the result is 2 - 1 = 1. Edges are
        /// inclusive, so y 50 gives 0, and y past the end gives the count, less one if mainGroup
        /// was passed.
        /// </summary>
        public int GetIndex(DragableAnyiGroupViewModel mainGroup, double y)
        {
            if (y < 0)
                return 0;

            int count = List.Count;
            int index = 0;
            double startY = 0;

            int subIndex = 0;

            for (index = 0; index < count; index++)
            {
                var node = List[index];
                if (node.Group == mainGroup)
                {
                    subIndex = -1;
                    continue;
                }

                var startY2 = startY;

                startY += node.Height;
                var endY = startY;

                if (y >= startY2 && y <= endY)
                    return index + subIndex;
            }

            return count + subIndex;
        }

        public static GroupHeightManager Create(AnyiSingleEditEffectPanelUserControl control)
        {
            var generator = control.PART_ItemsControl.ItemContainerGenerator;
            var items = generator.Items;

            var resultManager = new GroupHeightManager();

            foreach (var item in items.OfType<DragableAnyiGroupViewModel>())
            {
                // Items whose container has not been generated give null and are left out of the
                // list.
                var c = generator.ContainerFromItem(item) as FrameworkElement;

                if (c is null)
                    continue;

                var info = new GroupHeightQuickInfo();
                info.Group = item;
                // ActualHeight is zero until layout has run, so the heights are only meaningful
                // after rendering.
                info.Height = c.ActualHeight;

                resultManager.List.Add(info);
            }

            return resultManager;
        }
    }

    public class DragableAnyiItemViewModelResult
    {
        public DragableAnyiGroupViewModel Group;
        public DragableAnyiEffectBaseViewModel PreEffect;
        public int InsertIndex = 0;

        public override bool Equals(object? obj)
        {
            if (obj is DragableAnyiItemViewModelResult r)
            {
                // PreEffect plays no part; two results are equal when group and insert index
                // match.
                return r.Group == Group && r.InsertIndex == InsertIndex;
            }

            return false;
        }

        public override string ToString()
        {
            if (Group is null)
                return "dragnode: null";


            if (PreEffect is null)
                return "dragnode: only group " + Group.Name;

            return "dragnode: " + Group.Name + " " + PreEffect.Name;
        }
    }
}
