/*
 * Per-gap state kept on each answer object: placeholder character range, typed text, hints
 * revealed and black bar.
 */
using UnityEngine;
using Shared;

namespace MiniGame.RedactionGame
{
    public class AnswerInfo : MonoBehaviour
    {
        public int StartCharacterInfoIndex { get; set; }
        public int EndCharacterInfoIndex { get; set; }
        public string PlayerAnswer { get; set; }
        public int HintCount { get; set; }
        public GameObject BlackBarObject { get; set; }
    }
}
