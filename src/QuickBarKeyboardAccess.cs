/*
 * Each frame, maps the mouse wheel and the QuickBar1 to QuickBar7 buttons to cell selection in a
 * quick bar item container.
 */
using UnityEngine;

public class QuickBarKeyboardAccess : MonoBehaviour 
{
	public BIUIItemContainer cellContainer;
	
	void Update () 
	{
		if (cellContainer == null) 
		{
			return;
		}
		// Input is ignored while a CanvasPlayerManager exists and its state is not Game; if no
		// manager exists, input still goes through.
		if (CyneVik.Utils.Singleton<CanvasPlayerManager>.InstanceWithoutCreating != null && CyneVik.Utils.Singleton<CanvasPlayerManager>.Instance.State != CanvasPlayerManager.GameState.Game) 
		{
			return;
		}
		// Scrolling up selects the previous cell and scrolling down the next; both checks read the
		// same axis value, so at most one fires per frame.
		if (InputManager.GetAxisRaw("Mouse ScrollWheel") > 0f) 
		{
			cellContainer.SelectPrev();
		}
		if (InputManager.GetAxisRaw("Mouse ScrollWheel") < 0f) 
		{
			cellContainer.SelectNext();
		}

        if (InputManager.GetButtonDown("QuickBar1"))
        {
            // QuickBar1 to QuickBar7 map to the zero-based cell indices 0 to 6.
            cellContainer.DeselectOther(0);
        }

        if (InputManager.GetButtonDown("QuickBar2"))
        {
            cellContainer.DeselectOther(1);
        }

        if (InputManager.GetButtonDown("QuickBar3"))
        {
            cellContainer.DeselectOther(2);
        }

        if (InputManager.GetButtonDown("QuickBar4"))
        {
            cellContainer.DeselectOther(3);
        }

        if (InputManager.GetButtonDown("QuickBar5"))
        {
            cellContainer.DeselectOther(4);
        }

        if (InputManager.GetButtonDown("QuickBar6"))
        {
            cellContainer.DeselectOther(5);
        }

        if (InputManager.GetButtonDown("QuickBar7"))
        {
            cellContainer.DeselectOther(6);

        }
    }
}
