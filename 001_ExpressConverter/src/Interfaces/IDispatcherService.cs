/*
 * Abstracts dispatcher calls: run a callback synchronously or queue it asynchronously, optionally
 * at a given priority.
 */
using System;
using System.Windows.Threading;

namespace ExpressConverter.Interfaces
{
   public interface IDispatcherService
   {
      void Invoke(Action callback);
      void Invoke(Action callback, DispatcherPriority priority);

      DispatcherOperation InvokeAsync(Action callback);

      DispatcherOperation InvokeAsync(Action callback, DispatcherPriority priority);
   }
}
