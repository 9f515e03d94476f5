/*
 * Builds a grid of flip cards by cloning a template into a GridLayoutGroup and keeps a list of
 * each clone's Flip. init destroys the cards still listed and builds numberOfPieces new ones; with
 * autoUpdate on, Update follows changes to columns and numberOfPieces. Each entry is the Flip
 * found in a clone's children, and removal destroys that Flip's parent GameObject, which is the
 * clone root when the Flip sits directly under it.
 */
using UnityEngine.UI;
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Xml.Serialization;

public class FlipContainer : MonoBehaviour {

    public int numberOfPieces;
    public int columns;
    public bool autoUpdate;
    public RectTransform flipObject;
    public GridLayoutGroup container;
    protected int _columns;
    public List<Flip> elements = new List<Flip>();

    public void init()
    {
        // A new deal takes the cards still on the table away.
        foreach (Flip element in elements)
        {
            // Cards destroyed elsewhere compare equal to null under Unity's overloaded equality
            // and are skipped.
            if (element != null)
            {
                DestroyImmediate(element.transform.parent.gameObject);
            }
        }
        elements = new List<Flip>();
        // _columns records the applied column count so Update can detect a changed columns value.
        _columns = container.constraintCount = columns;
        calculateGridCellSize();
        populateGrid(numberOfPieces);
    }

    void Update () {
        if (autoUpdate)
        {
            if (_columns != columns)
            {
                _columns = container.constraintCount = columns;
                calculateGridCellSize();
            }

            if (numberOfPieces != elements.Count)
            {
                resizeList();
            }
        }
	}

    protected void calculateGridCellSize()
    {
        float width = container.GetComponent<RectTransform>().rect.size.x;
        float factor = 0;
        // The left padding is counted twice, for both sides. Example: width 1000, padding 10,
        // spacing 20, 4 columns gives (1000 − 20 − 60) / 4 = 230.
        width = (width - (container.padding.left * 2) - (container.spacing.x * (container.constraintCount - 1))) / container.constraintCount;
        // Cell height keeps the template's aspect ratio: a 200×300 template scaled by 230/200 =
        // 1.15 gives a 230×345 cell.
        factor = width / flipObject.rect.size.x;
        container.cellSize = new Vector2(width, flipObject.rect.size.y * factor);
    }

    protected void populateGrid(int amount)
    {        
        GameObject _go = null;
        // The template is active only while cloning, so the clones start active and the template
        // itself stays hidden.
        flipObject.gameObject.SetActive(true);
        for (int i = 0; i < amount; i++)
        {
            _go = Instantiate(flipObject.gameObject);
            _go.transform.SetParent(container.transform);
            // SetParent keeps the world scale by default, so the local scale is set back to 1
            // under the grid.
            _go.transform.localScale = new Vector3(1, 1, 1);
            elements.Add(_go.GetComponentInChildren<Flip>());
        }
        flipObject.gameObject.SetActive(false);
    }

    protected void resizeList()
    {
        if (numberOfPieces > elements.Count)
        {
            populateGrid(numberOfPieces - elements.Count);
        }
        else
        {
            // Trims from the end down to index numberOfPieces: with 10 cards and numberOfPieces 6,
            // indices 9 to 6 are destroyed.
            for (int i = elements.Count - 1; i > (numberOfPieces - 1); i--)
            {
                DestroyImmediate(elements[i].transform.parent.gameObject);
                elements.RemoveAt(i);
            }
        }
    }
    
}
