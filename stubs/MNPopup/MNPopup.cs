// Stand-in for the native popup plugin's MNPopup: nothing is drawn; shown popups are kept so the host can list them and press an action.
using System.Collections.Generic;
using System.Linq;

public class MNPopup
{
    public delegate void MNPopupAction();

    private static readonly List<MNPopup> _shown = new List<MNPopup>();
    private readonly List<KeyValuePair<string, MNPopupAction>> _actions = new List<KeyValuePair<string, MNPopupAction>>();

    public string Title { get; private set; }
    public string Message { get; private set; }
    public IEnumerable<string> ActionNames => _actions.Select(a => a.Key);

    // Open popups, the last one on top.
    public static IReadOnlyList<MNPopup> Shown => _shown;
    public static MNPopup Current => _shown.LastOrDefault();

    public MNPopup(string title, string message)
    {
        Title = title;
        Message = message;
    }

    public void AddAction(string title, MNPopupAction callback) => _actions.Add(new KeyValuePair<string, MNPopupAction>(title, callback));

    public void Show()
    {
        _shown.Remove(this);
        _shown.Add(this);
    }

    // Presses the named action of the topmost popup that has it: the popup closes, then its callback runs. False when none has it.
    public static bool PressAction(string actionName)
    {
        var popup = _shown.LastOrDefault(p => p._actions.Any(a => a.Key == actionName));
        if (popup == null)
        {
            return false;
        }
        _shown.Remove(popup);
        popup._actions.First(a => a.Key == actionName).Value?.Invoke();
        return true;
    }

    public static void ResetState() => _shown.Clear();
}
