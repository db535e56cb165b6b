/*
 * Holds one gap's options, its correct and inaccurate words, its text character range, and the
 * player's pick, which is stored as an index into Answers.
 */
using System;
using UnityEngine;

namespace MiniGame.InaccuracyGame
{
	public class AnswerInfo : MonoBehaviour
	{
		public string[] Answers { get; set; }

		public string Answer { get; set; }

		public string Inaccuracy { get; set; }

		public int StartCharacterInfoIndex { get; set; }
		public int EndCharacterInfoIndex { get; set; }

		public int PlayerAnswerIndex { get; set; }

		public string PlayerAnswer
		{
			get
			{
				return Answers[PlayerAnswerIndex];
			}
			set
			{
				// Picks the first match; an absent value gives -1.
				PlayerAnswerIndex = Array.FindIndex(Answers, delegate(string answer) {
					return answer == value;
				});
			}
		}
	}
}
