/*
 * Turns finger input into selecting, dragging and tapping pieces. OnFingerDown picks the piece
 * whose hit GameObject name parses as an index for pieceManager. OnDrag moves that piece above the
 * finger and raises OnDragStart and then OnDrop. OnFingerUp raises OnTap only when no drag
 * happened since the press. currentSelected and existDrag are shared by these handlers, and reset
 * clears both.
 */
using UnityEngine;
using System;

public class InputPiece : MonoBehaviour
{
    public ScreenRaycaster[] rayCasters;

    public PieceManager pieceManager;

    public Vector3 offsetPositionOverFinger = new Vector3(0, 1.5f, 0);

    public Vector3 selectedScale = new Vector3(1,1,1);

    public Action<Piece> OnDrop;

	public Action<Piece> OnDragStart;

    public Action<Piece> OnTap;

    [HideInInspector]
    public Piece currentSelected;

    public bool allowInput = true;

	protected bool existDrag;

	protected int lastTimeDraggedFrame;

	void OnDrag(DragGesture gesture)
	{
		// At most one drag event is handled per frame; any later ones in the same frame are
		// ignored.
		if(!allowInput || lastTimeDraggedFrame == Time.frameCount || !enabled)
			return;
		else
			lastTimeDraggedFrame = Time.frameCount;

        switch (gesture.Phase)
        {
			case ContinuousGesturePhase.Started:
			if(currentSelected != null){
				existDrag = true;
				if(OnDragStart != null)
					OnDragStart(currentSelected);

				// The screen point is converted through the first camera of the first raycaster. z
				// is forced to -1, and with the default offset the piece sits 1.5 units above the
				// finger.
				Vector3 pos = rayCasters[0].Cameras[0].ScreenToWorldPoint(new Vector3(gesture.Position.x, gesture.Position.y, 0));
		    	pos.z = -1;
		    	pos += offsetPositionOverFinger;
                currentSelected.transform.position = pos;
				// Animates from the piece's current scale up to selectedScale.
				currentSelected.scaleAnim.targetScale = selectedScale;
				currentSelected.scaleAnim.startScale = currentSelected.transform.localScale;
				currentSelected.scaleAnim.SwitchAnimation(true);
			}
            break;

            case ContinuousGesturePhase.Updated:
            if (currentSelected != null)
            {
                Vector3 pos = rayCasters[0].Cameras[0].ScreenToWorldPoint(new Vector3(gesture.Position.x, gesture.Position.y, 0));
                pos.z = -1;
                pos += offsetPositionOverFinger;
                currentSelected.transform.position = pos;
            }
            break;

            // Only OnDrop is raised here; currentSelected stays set after the drop, so the piece
            // must be cleared with reset or returned with returnSelectedToInitialState.
            case ContinuousGesturePhase.Ended:
            if (currentSelected != null)
            {
                if (OnDrop != null)
                    OnDrop(currentSelected);
            }
            break;
        }

    }

    void OnFingerDown(FingerDownEvent gesture)
	{
		if(!enabled)
			return;

		if (currentSelected == null)
        {
            if (allowInput)
            {
                if (gesture.Raycast.didHit)
                {
					// The hit object's name must be an integer string, because int.Parse throws on
					// anything else.
					currentSelected = pieceManager.getShowedPieceByIndex(int.Parse(gesture.Raycast.Hit2D.transform.gameObject.name));
                }
            }
        }
        // A press that hits nothing clears the selection, even if a piece was already selected.
        if(!gesture.Raycast.didHit)
        currentSelected = null;
    }

	void OnFingerUp()
	{
		if(!enabled)
			return;
		
		// A press and release with no drag counts as a tap and clears the selection. After a drag,
		// the selection is kept and only existDrag is reset.
		if(!existDrag && currentSelected != null)
        {
            if (OnTap != null)
                OnTap(currentSelected);
			currentSelected = null;
        }
		existDrag = false;
    }

	/// <summary>
	/// Requires currentSelected to be non-null. Without delay, position and scale snap back; with
	/// delay, both animate from their current values.
	/// </summary>
	public void returnSelectedToInitialState(bool withDelay = false)
	{
		if(!withDelay){
			currentSelected.transform.position = currentSelected.positionOnScene;
			currentSelected.transform.localScale = currentSelected.initialPieceScale;
		}else
		{
			currentSelected.scaleAnim.targetScale = currentSelected.initialPieceScale;
			currentSelected.scaleAnim.startScale = currentSelected.transform.localScale;
			currentSelected.scaleAnim.SwitchAnimation(true);
			currentSelected.moveAnim.SetStartAndEndPositions(currentSelected.transform.position, currentSelected.positionOnScene);
			currentSelected.moveAnim.SwitchAnimation(true);
		}
	}

	public void reset(){
		currentSelected = null;
		existDrag = false;
	}
}
