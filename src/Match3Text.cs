/*
 * Colors and scales a pooled floating score text by match size. configurateTextByQuantity maps a
 * match count to a size and color pair. setTextType records the image's original scale on its
 * first call, or resets the text on later calls, then applies the color and multiplies the scale.
 * finishAnim resets the text before the base handling, so a reused instance starts again from
 * colors[0] and its original scale.
 */
using UnityEngine;
using System.Collections.Generic;

public class Match3Text : FloatingTextForPool {

	public enum EScoreSize {
		SIZE_1 = 0,
		SIZE_2 = 1,
		SIZE_3 = 2,
		SIZE_4 = 3,
		SIZE_5 = 4
	}

	public enum EScoreColor{
		COLOR_1 = 0,
		COLOR_2 = 1, 
		COLOR_3 = 2, 
		COLOR_4 = 3, 
		COLOR_5 = 4
	}

	public List<Color> colors;

	protected bool initValsSetted;
	
	protected Vector3 initialScale = Vector3.one;

	public void setTextType(EScoreSize textType, EScoreColor colorType){
		if(!initValsSetted){
			setInitialValues();
		}else{
			resetText();
		}

		myImage.color = getColorByType(colorType);
		// The multiply relies on the scale having just been reset. For example, SIZE_4 on a scale
		// of 1 gives 1.3.
		myImage.transform.localScale *= getScaleByType(textType);
	}

	protected void setInitialValues(){
		initialScale = myImage.transform.localScale;
		initValsSetted = true;
	}

	protected float getScaleByType(EScoreSize type){
		switch(type){
			case EScoreSize.SIZE_1:
			case EScoreSize.SIZE_2:
			return 1;
			case EScoreSize.SIZE_3:
			return 1.15f;
			case EScoreSize.SIZE_4:
			return 1.3f;
			case EScoreSize.SIZE_5:
			return 1.45f;
			default:
			Debug.Log("ESTA SETEANDO UN TIPO INVALIDO!!!!");
                return 1;
		}
	}

	protected Color getColorByType(EScoreColor type){
		// Any color other than COLOR_1 moves this object to sibling index 1, which changes its
		// place among its siblings.
		if(type != EScoreColor.COLOR_1){
			transform.SetSiblingIndex(1);
		}
		switch(type){
			case EScoreColor.COLOR_1:
			// colors needs at least five entries.
			return colors[0];

			case EScoreColor.COLOR_2:
			return colors[1];

			case EScoreColor.COLOR_3:
			return colors[2];

			case EScoreColor.COLOR_4:
			return colors[3];

			case EScoreColor.COLOR_5:
			return colors[4];

			default:
			Debug.Log("ESTA SETEANDO UN TIPO INVALIDO!!!!");
                return Color.white;
		}
    }

    public void configurateTextByQuantity(int quantity) {
        // Counts below 3 are only logged and then fall to the default case. For example, 2 gives
        // SIZE_5 with COLOR_5, the same as 6.
        if (quantity < 3) {
            Debug.Log("SE PASO UN TEXTO CON UN MATCH MENOR A 3");
        }
		switch(quantity){
			case 3:
			setTextType(Match3Text.EScoreSize.SIZE_2, Match3Text.EScoreColor.COLOR_2);
            break;
			case 4:
			setTextType(Match3Text.EScoreSize.SIZE_3, Match3Text.EScoreColor.COLOR_3);
            break;
			case 5:
			setTextType(Match3Text.EScoreSize.SIZE_4, Match3Text.EScoreColor.COLOR_4);
            break;
			default:
			setTextType(Match3Text.EScoreSize.SIZE_5, Match3Text.EScoreColor.COLOR_5);
            break;
		}
    }

	public void resetText(){
		myImage.color = colors[0];
		myImage.transform.localScale = initialScale;
        myImage.enabled = true;
        myText.enabled = true;
		// Hides the element through the base class.
		SwitchElement(false);
	}
	
	protected override void finishAnim(){
		resetText();
		base.finishAnim();
	}
}
