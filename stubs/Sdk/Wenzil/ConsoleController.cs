// Stand-in for Wenzil's in-game debug console: the controller the game turns on or off and the
// console window whose title it sets.
using UnityEngine;

namespace Wenzil.Console
{
	public class ConsoleController : MonoBehaviour
	{
		public ConsoleUI ui;
	}

	public class ConsoleUI : MonoBehaviour
	{
		public string titleText = string.Empty;

		public void SetTitleText(string text)
		{
			titleText = text;
		}
	}
}
