// Stand-in for Prism (not served by the package registry here), written from the app's callers.
namespace Prism;

/// <summary>An object that can be marked active, e.g. a command only a composite runs while active.</summary>
public interface IActiveAware
{
    bool IsActive { get; set; }

    event EventHandler IsActiveChanged;
}
