/*
 * Holds the game manual as two fixed text parts, added in order to a list built by the
 * constructor; getManualTexts returns that same list, not a copy, so callers share it.
 */
using UnityEngine;
using System.Collections.Generic;

public class ManualDescription
{
		static string textPart1 = "You play a tic tac toe on a whole cube. You add your stones on a cube surface. Your stones have a green color, an opposite player has stones with a red color. The game winner will sort out 5 own stones as the first player.\n\nExamples of 5 winning stones:\n";
		static string textPart2 = "Enjoy the game!\n\nYour Talvevia Team";

		private List<string> textList;

		public ManualDescription()
		{
				textList = new List<string>();
				textList.Add(textPart1);
				textList.Add(textPart2);
		}

		public List<string> getManualTexts()
		{
				return textList;
		}
}
