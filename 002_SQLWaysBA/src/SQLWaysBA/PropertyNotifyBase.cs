/*
 * Base for types that report property changes: derived classes call OnPropertyChanged with the
 * changed property's name, which raises PropertyChanged for any subscribers.
 */
using System.ComponentModel;
using System.Diagnostics;

namespace SQLWaysBA
{
	public class PropertyNotifyBase : INotifyPropertyChanged
	{
		protected PropertyNotifyBase()
		{
		}

		#region INotifyPropertyChanged Members

		public event PropertyChangedEventHandler PropertyChanged;

		[Conditional("DEBUG"), DebuggerStepThrough()]
		public void VerifyPropertyName(string propertyName)
		{
			var property = TypeDescriptor.GetProperties(this)[propertyName];
		}

		protected virtual void OnPropertyChanged(string propertyName)
		{
			// Copying the event to a local first means an unsubscribe between the null check and
			// the call cannot leave a null delegate to invoke.
			var handler = this.PropertyChanged;
			if (handler != null)
			{
				var propertyChanged = new PropertyChangedEventArgs(propertyName);
				handler(this, propertyChanged);
			}
		}
		#endregion
	}
}
