/*
 * Declares four shared composite commands, an enum of known direction types and a flags enum that
 * filters directory monitoring events.
 */
using System;
using Prism.Commands;

namespace ExpressConverter
{
   public interface IApplicationCommands
   {
      CompositeCommand RunCommand { get;  }

      CompositeCommand CancelCommand { get;  }

      CompositeCommand CleanCommand { get;  }

      CompositeCommand OnLeftPanelActiveFileChangedCmd { get;  }
   }

   /// <summary>
   /// Known directions type
   /// </summary>
   public enum DirectionTypes
   {
      Application,
      Database
   };
   /// <summary>
   /// Filter for directory monitoring.
   /// </summary>
   [Flags]
   public enum NotifyFiltersEx
   {
      /// <summary>
      /// Each member is its own bit, so filters combine: Create | Change is 5.
      /// </summary>
      Create = 1 << 0,

      Delete = 1 << 1,

      Change = 1 << 2
   };
}
