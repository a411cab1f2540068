using System;

namespace ExpressConverter.Regions
{
   // Kind of views for DockSiteRegion
   [Flags]
   internal enum DockSiteRegionViewKinds
   {
      /// <summary>
      /// Flags, so Both is exactly Document and Tool together, value 3.
      /// </summary>
      None = 0,
      Document = 1,
      Tool = 2,
      Both = Document | Tool
   }
}
