using System;
using System.Collections;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;
using ActiproSoftware.Windows.Controls.Docking;
using ExpressConverter.ViewModels.Common;
using Prism.Regions;

namespace ExpressConverter.Regions
{
   /// <summary>
   /// Makes a DockSite a Prism region: the region's document views (DocumentItemViewModel) are the
   /// site's documents and its tool views (ToolItemViewModel) its tool windows. One view is active at
   /// a time; the active view's window is activated and each view model's IsActive follows. A window
   /// the user activates becomes the region's active view; a closed window leaves the region.
   /// </summary>
   public class DockSiteRegionAdapter : RegionAdapterBase<DockSite>
   {
      public DockSiteRegionAdapter(IRegionBehaviorFactory regionBehaviorFactory)
         : base(regionBehaviorFactory)
      {
      }

      protected override IRegion CreateRegion()
      {
         return new SingleActiveRegion();
      }

      protected override void Adapt(IRegion region, DockSite regionTarget)
      {
         var documents = new ObservableCollection<object>();
         var tools = new ObservableCollection<object>();
         regionTarget.DocumentItemsSource = documents;
         regionTarget.ToolItemsSource = tools;

         region.Views.CollectionChanged += (sender, e) =>
         {
            var changed = e.Action == NotifyCollectionChangedAction.Reset
               ? DockSiteRegionViewKinds.Both
               : KindsOf(e.NewItems) | KindsOf(e.OldItems);
            if (changed.HasFlag(DockSiteRegionViewKinds.Document))
               Sync(region, documents, DockSiteRegionViewKinds.Document);
            if (changed.HasFlag(DockSiteRegionViewKinds.Tool))
               Sync(region, tools, DockSiteRegionViewKinds.Tool);

            // A view model added with IsActive already set becomes the active view.
            foreach (var view in (e.NewItems ?? Array.Empty<object>()).OfType<DockingItemViewModel>())
            {
               if (view.IsActive && !region.ActiveViews.Contains(view))
                  region.Activate(view);
            }
         };

         region.ActiveViews.CollectionChanged += (sender, e) =>
         {
            foreach (var view in e.OldItems ?? Array.Empty<object>())
               SetActive(regionTarget, view, false);
            foreach (var view in e.NewItems ?? Array.Empty<object>())
               SetActive(regionTarget, view, true);
         };

         regionTarget.WindowActivated += (sender, e) =>
         {
            var view = e.Window.DataContext;
            if (region.Views.Contains(view) && !region.ActiveViews.Contains(view))
               region.Activate(view);
         };

         regionTarget.WindowsClosed += (sender, e) =>
         {
            foreach (var window in e.Windows)
            {
               if (region.Views.Contains(window.DataContext))
                  region.Remove(window.DataContext);
            }
         };
      }

      private static DockSiteRegionViewKinds KindOf(object view)
      {
         return view is DocumentItemViewModel
            ? DockSiteRegionViewKinds.Document
            : view is ToolItemViewModel
            ? DockSiteRegionViewKinds.Tool
            : DockSiteRegionViewKinds.None;
      }

      private static DockSiteRegionViewKinds KindsOf(IList views)
      {
         var kinds = DockSiteRegionViewKinds.None;
         foreach (var view in views ?? Array.Empty<object>())
            kinds |= KindOf(view);
         return kinds;
      }

      /// <summary>
      /// Makes the site's items of one kind the region's views of that kind.
      /// </summary>
      private static void Sync(IRegion region, ObservableCollection<object> items, DockSiteRegionViewKinds kind)
      {
         var views = region.Views.Where(v => KindOf(v) == kind).ToList();
         foreach (var gone in items.Except(views).ToList())
            items.Remove(gone);
         foreach (var added in views.Except(items).ToList())
            items.Add(added);
      }

      /// <summary>
      /// The view model's IsActive and its window follow the region's activation.
      /// </summary>
      private static void SetActive(DockSite dockSite, object view, bool active)
      {
         if (view is DockingItemViewModel item)
            item.IsActive = active;

         var window = dockSite.Documents.Concat<DockingWindow>(dockSite.ToolWindows).FirstOrDefault(w => w.DataContext == view);
         if (window == null)
            return;
         if (active)
            window.Activate();
         else if (window.IsActive)
            window.SetCurrentValue(DockingWindow.IsActiveProperty, false);
      }
   }
}
