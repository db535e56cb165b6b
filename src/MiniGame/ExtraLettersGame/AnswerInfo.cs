/*
 * Carries one answer's state: its character-info range in the text, correct and wrong letters, and
 * hints used.
 */
using UnityEngine;

namespace MiniGame.ExtraLettersGame {
    public class AnswerInfo : MonoBehaviour {
        public int StartCharacterInfoIndex { get; set; }

        public int EndCharacterInfoIndex { get; set; }

        public string CorrectAnswer { get; set; }

        public string WrongAnswer { get; set; }

        public int HintCount { get; set; }
    }
}
