/*
 * Holds one SoundData per game event, assigned in the inspector, on a single shared instance that
 * other code reads.
 */
using UnityEngine;

using Valratra.Sound;

namespace Valratra.Games.ZigZag {
    public class Sounds : Valratra.DesignPatterns.SingletonMonobehaviour<Sounds> {
        public SoundData ButtonClick;
        public SoundData GemObtained;
        public SoundData GameOver;
        public SoundData Error;
        public SoundData Tap;
        public SoundData LevelUp;
    }
}
