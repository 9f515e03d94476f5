using UnityEngine;

/**
* This component positionates, resizes and shows or hides the pixel grid lines that surround the cells for editing.
**/
public class Outline : MonoBehaviour {

    /**
    * The line transforms
    **/

    public Transform leftLine;

    public Transform rightLine;

    public Transform upLine;

    public Transform downLine;

    /**
    * Exact % of the cell size occupied by the lines.
    **/

    public float cellPercentForThickness;

    /**
    * Prevents recalculation of lines.
    **/

    protected bool alreadyCalculated;

    /**
    * It positionates and resizes the 4 lines surrounding the cells.
    * It is executed only once, then apart the lines are shown or hidden together.
    **/

    public void initialize (int rows, int columns, float cellSize, float cellTransformScale, Vector3 topLeftCellCenter) {
        // Later calls are ignored, so a grid resized after the first call keeps the old outline.
        // The flag is set only after all four lines are placed.
        if (!alreadyCalculated) { //Lines are only calculated once.
            positionateLeftLine (rows, cellSize, cellTransformScale, topLeftCellCenter);

            positionateRightLine (columns, rows, cellSize, cellTransformScale, topLeftCellCenter);

            positionateUpLine (columns, cellSize, cellTransformScale, topLeftCellCenter);

            positionateDownLine (columns, rows, cellSize, cellTransformScale, topLeftCellCenter);

            alreadyCalculated = true;
        }
    }

    /**
    * The left line needs to be placed pixel perfect at the side of the first column of cells.
    * Luckly it is still pretty simple.
    **/

    protected void positionateLeftLine (int rows, float cellSize, float cellScale, Vector3 topLeftCellCenter) {
        //First we calculate how big is the line rect.
        calculateVerticalLineRectSize (leftLine, rows, cellScale);
        //Now we place it.
        Vector3 newPosition = new Vector3 (topLeftCellCenter.x - cellSize*0.5f - cellSize*cellPercentForThickness, topLeftCellCenter.y - cellSize*((rows - 1)*0.5f), 0);
        // X is half a cell left of the first column's center, minus one thickness. Y is the grid's
        // vertical middle: with 16 rows, 7.5 cells below the top-left center.
        leftLine.position = newPosition;
    }

    protected void positionateRightLine (int columns, int rows, float cellSize, float cellScale, Vector3 topLeftCellCenter) {
        //First we calculate how big is the line rect.
        calculateVerticalLineRectSize (rightLine, rows, cellScale);
        //Now we place it.
        Vector3 newPosition = new Vector3 (topLeftCellCenter.x + cellSize*(columns - 0.5f) + cellSize*cellPercentForThickness, topLeftCellCenter.y - cellSize*((rows - 1)*0.5f), 0);
        rightLine.position = newPosition;
    }

    protected void calculateVerticalLineRectSize (Transform line, int rows, float cellScale) {
        // Width is one thickness. Height covers the rows plus a thickness at each end, so the
        // corners close. For example, rows 16 and percent 0.1 give 16.2 × cellScale, then × 1.03.
        line.localScale = new Vector3 (cellScale * cellPercentForThickness, cellScale * (rows + cellPercentForThickness*2), 1) * 1.03f;//The extra 1.03 scale is to cover bugs caused by changing resolutions.
    }

    protected void positionateUpLine (int columns, float cellSize, float cellScale, Vector3 topLeftCellCenter) {
        //First we calculate how big is the line rect.
        calculateHorizontalLineRectSize (upLine, columns, cellScale);
        //Now we place it.
        Vector3 newPosition = new Vector3 (topLeftCellCenter.x + cellSize*((columns - 1)*0.5f), topLeftCellCenter.y + cellSize*(0.5f + cellPercentForThickness), 0);
        upLine.position = newPosition;
    }

    protected void positionateDownLine (int columns, int rows, float cellSize, float cellScale, Vector3 topLeftCellCenter) {
        //First we calculate how big is the line rect.
        calculateHorizontalLineRectSize (downLine, columns, cellScale);
        //Now we place it.
        Vector3 newPosition = new Vector3 (topLeftCellCenter.x + cellSize*((columns - 1)*0.5f), topLeftCellCenter.y - cellSize*(rows - 0.5f) - cellSize*cellPercentForThickness, 0);
        downLine.position = newPosition;
    }

    protected void calculateHorizontalLineRectSize (Transform line, int columns, float cellScale) {
        // Length covers the columns plus three thicknesses. For example, columns 16 and percent
        // 0.1 give 16.3 × cellScale, then × 1.03.
        line.localScale = new Vector3 (cellScale * (columns + cellPercentForThickness*3), cellScale * cellPercentForThickness, 1) * 1.03f;//The extra 1.03 scale is to cover bugs caused by changing resolutions.
    }

    /**
    * Making this slim script more worthy, they also show and hide the lines.
    **/

    public void showLines () {
        leftLine.gameObject.SetActive (true);
        upLine.gameObject.SetActive (true);
        rightLine.gameObject.SetActive (true);
        downLine.gameObject.SetActive (true);
    }

    public void hideLines () {
        leftLine.gameObject.SetActive (false);
        upLine.gameObject.SetActive (false);
        rightLine.gameObject.SetActive (false);
        downLine.gameObject.SetActive (false);
    }

}
