/*
 * Turns left and right screen taps, forwarded by PanelGame, into static events that a listener can
 * subscribe to without a reference to the panel.
 */
using System;
using Valratra.DesignPatterns;
using Valratra.Games.ZigZag;

namespace Valratra.Games.ZigZag
{
    public class InputManager : SingletonMonobehaviour<InputManager>
    {
        public static event Action OnInputLeft = delegate { };
        public static event Action OnInputRight = delegate { };

        public void TapLeftButton()
        {
            OnInputLeft();
        }

        public void TapRightButton()
        {
            OnInputRight();
        }
    }
}
