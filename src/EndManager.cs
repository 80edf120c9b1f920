/*
 * Button handlers for the end screen: return to the title scene or quit.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class EndManager : MonoBehaviour
{
	public void ReturnToMenu()
	{
		SceneManager.LoadScene("Title");
	}

	public void Quit()
	{
		Application.Quit();
	}
}
