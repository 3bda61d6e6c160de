// Stand-in for the native dialog plugin (a device's UI): it prints the question with its labels and
// waits for the player's `dialog yes|no`.
namespace Valratra.ThirdParties.UI
{
    public class DialogManager
    {
        public static DialogManager Instance { get; } = new DialogManager();

        private string _yes = "Yes", _no = "No";
        private Action<bool> _pending;

        public bool IsShowing => _pending != null;

        public void SetLabel(string decide, string cancel, string close)
        {
            _yes = decide;
            _no = cancel;
        }

        public void ShowSelectDialog(string message, Action<bool> callback)
        {
            _pending = callback;
            Console.WriteLine($"Dialog: {message} [{_yes}] [{_no}]");
        }

        /// <summary>The player's answer: yes is the decide button, no the cancel one.</summary>
        public void Answer(bool yes)
        {
            Action<bool> callback = _pending;
            _pending = null;
            callback?.Invoke(yes);
        }
    }
}
