/*
 * Defines shared routed UI commands for the usual editing actions. Each one carries its Ctrl-key
 * gesture, so any element that handles it through a CommandBinding also gets the shortcut. The
 * commands do nothing by themselves until such a binding handles them.
 */
using System.Windows.Input;

namespace ExpressConverter.Views.Common;

public static class Commands
{
    /// <summary>
    /// The arguments are display text, command name and owner type; the owner type is recorded by
    /// WPF for each command.
    /// </summary>
    public static readonly RoutedUICommand UndoCmd = new("Undo", "Undo", typeof(Commands), new InputGestureCollection() { new KeyGesture(Key.Z, ModifierKeys.Control) });
    public static readonly RoutedUICommand RedoCmd = new("Redo", "Redo", typeof(Commands), new InputGestureCollection() { new KeyGesture(Key.Y, ModifierKeys.Control) });
    public static readonly RoutedUICommand CutCmd = new("Cut", "Cut", typeof(Commands), new InputGestureCollection() { new KeyGesture(Key.X, ModifierKeys.Control) });
    public static readonly RoutedUICommand CopyCmd = new("Copy", "Copy", typeof(Commands), new InputGestureCollection() { new KeyGesture(Key.C, ModifierKeys.Control) });
    public static readonly RoutedUICommand PasteCmd = new("Paste", "Paste", typeof(Commands), new InputGestureCollection() { new KeyGesture(Key.V, ModifierKeys.Control) });
    /// <summary>
    /// Only here do the display text and the name differ: the text has a space, the name has none.
    /// </summary>
    public static readonly RoutedUICommand SelectAllCmd = new("Select All", "SelectAll", typeof(Commands), new InputGestureCollection() { new KeyGesture(Key.A, ModifierKeys.Control) });
}
