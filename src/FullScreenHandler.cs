/*
 * Leaves fullscreen when either Command key is pressed and, once that has happened, returns to
 * fullscreen whenever the application regains focus.
 */
using UnityEngine;

public class FullScreenHandler : MonoBehaviour
{
	private bool _wasInFullscreen = false;
	void OnApplicationFocus( bool focusStatus )
	{
	    if (_wasInFullscreen && focusStatus) {
	      Screen.fullScreen = true;   
	    }
	}

	void Update()
	{
	    if (Input.GetKeyDown(KeyCode.LeftCommand) || Input.GetKeyDown(KeyCode.RightCommand)) {
	        if (Screen.fullScreen) {
	            Screen.fullScreen = false;
	            _wasInFullscreen = true;
	        }
	    }
	}

}
