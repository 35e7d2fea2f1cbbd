// Stand-in for Wenzil's in-game debug console: the controller the game turns on or off and the
// console window whose title it sets; both logged.
using UnityEngine;

namespace Wenzil.Console
{
	public class ConsoleController : MonoBehaviour
	{
		public ConsoleUI ui;

		void OnEnable() { Debug.Log("[Console] on"); }
		void OnDisable() { Debug.Log("[Console] off"); }
	}

	public class ConsoleUI : MonoBehaviour
	{
		public string titleText = string.Empty;

		public void SetTitleText(string text)
		{
			titleText = text;
			Debug.Log("[Console] title: " + text);
		}
	}
}
